using System;
using cyviRix.Framework.Context;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.NonEntityObjects.PatientHistory;
using cyviRix.Tests.JobEngine;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.BusinessObjects
{
	/// <summary>
	/// The business objects' own rules the interface engine's jobs rest on, against the database of the CYVIRIX_DB_*
	/// variables: a new patient's person, message errors, the AR ledger, the find-table mapping and phone types.
	/// </summary>
	[Collection("Database")]
	public class BusinessObjectTests
	{
		private static ObjectContext NewContext()
		{
			return DBContext.FromSettings().GetObjectContext("BusinessObjectTests");
		}

		[Fact]
		public void NewPatientBringsItsPersonAndPhoneAndIsFoundThroughViewFindPatient()
		{
			Engine.Sql("DELETE FROM Phone WHERE PhoneNumber = '555-0199'; DELETE FROM Person WHERE LastName = 'Bo tester';" +
				" DELETE FROM Patient WHERE ExternalID = 'BO-1'");
			Guid personUid;
			using (ObjectContext context = NewContext())
			{
				Patient patient = new PatientFactory(context).CreateObject();
				patient.ExternalID = "BO-1";
				patient.Person.LastName = "Bo tester";
				patient.Person.Phone1.PhoneNumber = "555-0199";
				personUid = patient.PersonUid;
				context.SaveChanges();
			}
			using (ObjectContext context = NewContext())
			{
				ViewFindPatient found = new ViewFindPatientFactory(context).FindFirst("ExternalID = {0} and Inactive = 0", "BO-1");
				Assert.Equal(personUid, found.PersonUid);
				Assert.Equal("555-0199", found.PhoneNumber);
				Assert.Equal("Bo tester", new PersonFactory(context).FindObject(personUid).LastName);
			}
		}

		[Fact]
		public void GeneratedErrorsCarryTheExceptionChainTheStatusAndTheActionTypeObject()
		{
			Guid messageUid = Guid.NewGuid(), atoUid = Guid.NewGuid();
			using (ObjectContext context = NewContext())
			{
				HL7Message message = new HL7MessageFactory(context).CreateObject(messageUid);
				message.GenerateError(HL7MessageStatus.ProcessorError, new Exception("outer", new Exception("inner")));
				message.GenerateATOError(HL7MessageStatus.VALIDATED, new Exception("generation"), atoUid);
				context.SaveChanges();
			}
			Assert.Equal((int)HL7MessageStatus.VALIDATED, Inbound.Status(messageUid));
			Assert.Equal("outer" + Environment.NewLine + "inner", Engine.Scalar("SELECT Error FROM HL7MessageError WHERE HL7MessageUid = @p0 AND ActionTypeObjectUid IS NULL", messageUid));
			Assert.Equal("generation", Engine.Scalar("SELECT Error FROM HL7MessageError WHERE ActionTypeObjectUid = @p0", atoUid));
		}

		[Fact]
		public void APaymentIsBookedOnceAndItsDistributionLowersThePatientBalances()
		{
			Guid superbillUid = Guid.NewGuid();
			using (ObjectContext context = NewContext())
			{
				Superbill superbill = new SuperbillFactory(context).CreateObject(superbillUid);
				superbill.PatientBalance = 100;
				SuperbillProcedure first = new SuperbillProcedureFactory(context).CreateObject();
				first.SuperbillUid = superbillUid; first.PatientBalance = 60; first.DisplayOrder = 1;
				SuperbillProcedure second = new SuperbillProcedureFactory(context).CreateObject();
				second.SuperbillUid = superbillUid; second.PatientBalance = 40; second.DisplayOrder = 2;
				ARBatch batch = ARBatch.CreateBatch(context, "Bo test batch", true, NeoDate.Today, "", Guid.Empty, null);
				Deposit deposit = new DepositFactory(context).CreateObject();
				deposit.Amount = 70; deposit.DepositDate = NeoDate.Today; deposit.ARBatchUid = batch.ARBatchUid;
				AR_Ledger.SyncPayment(deposit, true);
				AR_Ledger.SyncPayment(deposit, true);
				AR_LedgerDetail payment = deposit.AR_LedgerDetailDeposit.FindFirst("IsCredit = {0}", true);
				AR_Transaction transaction = AR_Transaction.Create(context, superbillUid, deposit.DepositUid);
				AR_Ledger.SyncDistribution(first.GetChargeDetail(deposit), payment, SystemGuid.ListCreditType_PatientPaymentType, NeoDate.Today, 60, transaction, batch, true);
				AR_Ledger.SyncDistribution(second.GetChargeDetail(deposit), payment, SystemGuid.ListCreditType_PatientPaymentType, NeoDate.Today, 10, transaction, batch, true);

				Assert.Equal(1, deposit.AR_LedgerDetailDeposit.Find("IsCredit = {0}", true).Count);
				Assert.Equal(70m, payment.Amount);
				Assert.Equal(0m, first.PatientBalance);
				Assert.Equal(30m, second.PatientBalance);
			}
			Assert.Equal(30m, Convert.ToDecimal(Engine.Scalar("SELECT UnAssignedLiabilityBalance FROM AR_ViewSuperbillAggregate WHERE SuperbillUid = @p0", superbillUid)));
		}

		[Fact]
		public void AMappingItemIsMadeOnceFoundByItsTextAndRepointed()
		{
			Guid fromTable = Guid.NewGuid(), toTable = Guid.NewGuid(), lab = Guid.NewGuid(), firstItem = Guid.NewGuid(), secondItem = Guid.NewGuid();
			using (ObjectContext context = NewContext())
			{
				Assert.Null(MapSource.GetMappingItem(context, fromTable, toTable, lab, "Glucose"));
				MapSource.SetMappingItem(context, fromTable, toTable, lab, firstItem, "Observation Item Lab", "Lab", "Glucose");
				context.SaveChanges();
				MapSource.SetMappingItem(context, fromTable, toTable, lab, secondItem, "Observation Item Lab", "Lab", "Glucose");
				context.SaveChanges();
			}
			using (ObjectContext context = NewContext())
				Assert.Equal(secondItem, MapSource.GetMappingItem(context, fromTable, toTable, lab, "Glucose").FindTableToItemUid);
			Assert.Equal(1L, Convert.ToInt64(Engine.Scalar("SELECT COUNT(*) FROM MapItem i JOIN MapSource s ON s.MapSourceUid = i.MapSourceUid WHERE s.FindTableFromUid = @p0", fromTable)));
		}

		[Fact]
		public void APhoneTakesTheActiveTypeOfThatNameOrExternalIdAndAnUnknownTypeClearsIt()
		{
			Engine.Sql("DELETE FROM ListPhoneType WHERE Name LIKE 'Bo %'; INSERT INTO ListPhoneType (PhoneTypeUid, Name, ExternalID, Inactive) VALUES (@p0, 'Bo cell', 'BC', 0)," +
				" (UUID(), 'Bo old', 'BO', 1)", SystemGuid.PhoneType_Cell);
			using (ObjectContext context = NewContext())
			{
				Phone phone = new PhoneFactory(context).CreateObject();
				phone.SetPhoneType(context, "BC");
				Assert.Equal("Bo cell", phone.PhoneType);
				phone.SetPhoneType(context, SystemGuid.PhoneType_Cell);
				Assert.Equal(SystemGuid.PhoneType_Cell, phone.PhoneTypeUid);
				phone.SetPhoneType(context, "Bo old");
				Assert.Null(phone.PhoneType);
				Assert.Equal(Guid.Empty, phone.PhoneTypeUid);
			}
		}

		[Fact]
		public void ATimeFrameCountsFromTheEventOrBirthDateOrIsADate()
		{
			var properties = new TimespanControlProperties { Value = "2" };
			properties.DateTimeProperties.EventDate = new DateTime(2020, 6, 15);
			properties.DateTimeProperties.TimespanUnit = "Years";
			Assert.Equal(new DateTime(2018, 6, 15), properties.CalculatedDateTime);
			properties.DateTimeProperties.UserBirthDate = true;
			properties.DateTimeProperties.AddToDate = true;
			properties.DateTimeProperties.BirthDate = new NeoDate(new DateTime(2000, 1, 1));
			Assert.Equal(new DateTime(2002, 1, 1), properties.CalculatedDateTime);
			properties.Value = "3/04/2019";
			Assert.Equal(new DateTime(2019, 3, 4), properties.CalculatedDateTime);
			properties.Value = "";
			Assert.Null(properties.CalculatedDateTime);
		}
	}
}
