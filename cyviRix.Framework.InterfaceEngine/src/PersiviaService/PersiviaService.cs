using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.ComponentModel;

namespace cyviRix.Framework.InterfaceEngine.PersiviaService
{
	[GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(TypeName = "RCMR_MT000002UV01.InformationRecipient", Namespace = "urn:hl7-org:v3")]
	public partial class RCMR_MT000002UV01InformationRecipient : INotifyPropertyChanged
	{

		private CS[] realmCodeField;

		private allInfrastructureRoottypeId typeIdField;

		private allInfrastructureRoottemplateId[] templateIdField;

		private RCMR_MT000002UV01IntendedRecipient intendedRecipientField;

		private xInformationRecipient typeCodeField;

		private string[] nullFlavorField;

		[XmlElementAttribute("realmCode", IsNullable = true, Order = 0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElementAttribute(Order = 1)]
		public allInfrastructureRoottypeId typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElementAttribute("templateId", IsNullable = true, Order = 2)]
		public allInfrastructureRoottemplateId[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElementAttribute(IsNullable = true, Order = 3)]
		public RCMR_MT000002UV01IntendedRecipient intendedRecipient
		{
			get
			{
				return this.intendedRecipientField;
			}
			set
			{
				this.intendedRecipientField = value;
				this.RaisePropertyChanged("intendedRecipient");
			}
		}

		[XmlAttributeAttribute()]
		public xInformationRecipient typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		[XmlAttributeAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(TypeName = "RCMR_MT000002UV01.AssignedCustodian", Namespace = "urn:hl7-org:v3")]
	public partial class RCMR_MT000002UV01AssignedCustodian : INotifyPropertyChanged
	{

		private CS[] realmCodeField;

		private allInfrastructureRoottypeId typeIdField;

		private allInfrastructureRoottemplateId[] templateIdField;

		private COCT_MT150000UV02Organization representedOrganizationField;

		private string classCodeField;

		private string[] nullFlavorField;

		[XmlElementAttribute("realmCode", IsNullable = true, Order = 0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElementAttribute(Order = 1)]
		public allInfrastructureRoottypeId typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElementAttribute("templateId", IsNullable = true, Order = 2)]
		public allInfrastructureRoottemplateId[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElementAttribute(IsNullable = true, Order = 3)]
		public COCT_MT150000UV02Organization representedOrganization
		{
			get
			{
				return this.representedOrganizationField;
			}
			set
			{
				this.representedOrganizationField = value;
				this.RaisePropertyChanged("representedOrganization");
			}
		}

		[XmlAttributeAttribute()]
		public string classCode
		{
			get
			{
				return this.classCodeField;
			}
			set
			{
				this.classCodeField = value;
				this.RaisePropertyChanged("classCode");
			}
		}

		[XmlAttributeAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(TypeName = "RCMR_MT000002UV01.Custodian", Namespace = "urn:hl7-org:v3")]
	public partial class RCMR_MT000002UV01Custodian : INotifyPropertyChanged
	{

		private CS[] realmCodeField;

		private allInfrastructureRoottypeId typeIdField;

		private allInfrastructureRoottemplateId[] templateIdField;

		private RCMR_MT000002UV01AssignedCustodian assignedCustodianField;

		private string[] typeCodeField;

		private string[] nullFlavorField;

		[XmlElementAttribute("realmCode", IsNullable = true, Order = 0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElementAttribute(Order = 1)]
		public allInfrastructureRoottypeId typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElementAttribute("templateId", IsNullable = true, Order = 2)]
		public allInfrastructureRoottemplateId[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElementAttribute(IsNullable = true, Order = 3)]
		public RCMR_MT000002UV01AssignedCustodian assignedCustodian
		{
			get
			{
				return this.assignedCustodianField;
			}
			set
			{
				this.assignedCustodianField = value;
				this.RaisePropertyChanged("assignedCustodian");
			}
		}

		[XmlAttributeAttribute()]
		public string[] typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		[XmlAttributeAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(TypeName = "RCMR_MT000002UV01.DataEnterer", Namespace = "urn:hl7-org:v3")]
	public partial class RCMR_MT000002UV01DataEnterer : INotifyPropertyChanged
	{

		private CS[] realmCodeField;

		private allInfrastructureRoottypeId typeIdField;

		private allInfrastructureRoottemplateId[] templateIdField;

		private TS timeField;

		private COCT_MT090100UV01AssignedPerson assignedPersonField;

		private string[] typeCodeField;

		private string[] nullFlavorField;

		[XmlElementAttribute("realmCode", IsNullable = true, Order = 0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElementAttribute(Order = 1)]
		public allInfrastructureRoottypeId typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElementAttribute("templateId", IsNullable = true, Order = 2)]
		public allInfrastructureRoottemplateId[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElementAttribute(Order = 3)]
		public TS time
		{
			get
			{
				return this.timeField;
			}
			set
			{
				this.timeField = value;
				this.RaisePropertyChanged("time");
			}
		}

		[XmlElementAttribute(IsNullable = true, Order = 4)]
		public COCT_MT090100UV01AssignedPerson assignedPerson
		{
			get
			{
				return this.assignedPersonField;
			}
			set
			{
				this.assignedPersonField = value;
				this.RaisePropertyChanged("assignedPerson");
			}
		}

		[XmlAttributeAttribute()]
		public string[] typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		[XmlAttributeAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(TypeName = "RCMR_MT000002UV01.AuthoringDevice", Namespace = "urn:hl7-org:v3")]
	public partial class RCMR_MT000002UV01AuthoringDevice : INotifyPropertyChanged
	{

		private CS[] realmCodeField;

		private allInfrastructureRoottypeId typeIdField;

		private allInfrastructureRoottemplateId[] templateIdField;

		private CE codeField;

		private SC manufacturerModelNameField;

		private SC softwareNameField;

		private entityClassDevice classCodeField;

		private bool classCodeFieldSpecified;

		private string determinerCodeField;

		private string[] nullFlavorField;

		[XmlElementAttribute("realmCode", IsNullable = true, Order = 0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElementAttribute(Order = 1)]
		public allInfrastructureRoottypeId typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElementAttribute("templateId", IsNullable = true, Order = 2)]
		public allInfrastructureRoottemplateId[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElementAttribute(Order = 3)]
		public CE code
		{
			get
			{
				return this.codeField;
			}
			set
			{
				this.codeField = value;
				this.RaisePropertyChanged("code");
			}
		}

		[XmlElementAttribute(Order = 4)]
		public SC manufacturerModelName
		{
			get
			{
				return this.manufacturerModelNameField;
			}
			set
			{
				this.manufacturerModelNameField = value;
				this.RaisePropertyChanged("manufacturerModelName");
			}
		}

		[XmlElementAttribute(Order = 5)]
		public SC softwareName
		{
			get
			{
				return this.softwareNameField;
			}
			set
			{
				this.softwareNameField = value;
				this.RaisePropertyChanged("softwareName");
			}
		}

		[XmlAttributeAttribute()]
		public entityClassDevice classCode
		{
			get
			{
				return this.classCodeField;
			}
			set
			{
				this.classCodeField = value;
				this.RaisePropertyChanged("classCode");
			}
		}

		[XmlIgnoreAttribute()]
		public bool classCodeSpecified
		{
			get
			{
				return this.classCodeFieldSpecified;
			}
			set
			{
				this.classCodeFieldSpecified = value;
				this.RaisePropertyChanged("classCodeSpecified");
			}
		}

		[XmlAttributeAttribute()]
		public string determinerCode
		{
			get
			{
				return this.determinerCodeField;
			}
			set
			{
				this.determinerCodeField = value;
				this.RaisePropertyChanged("determinerCode");
			}
		}

		[XmlAttributeAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(TypeName = "RCMR_MT000002UV01.AssignedAuthor", Namespace = "urn:hl7-org:v3")]
	public partial class RCMR_MT000002UV01AssignedAuthor : INotifyPropertyChanged
	{

		private CS[] realmCodeField;

		private allInfrastructureRoottypeId typeIdField;

		private allInfrastructureRoottemplateId[] templateIdField;

		private II[] idField;

		private CE codeField;

		private AD[] addrField;

		private TEL[] telecomField;

		private RCMR_MT000002UV01Person assignedPersonField;

		private RCMR_MT000002UV01AuthoringDevice assignedAuthoringDeviceField;

		private COCT_MT150000UV02Organization representedOrganizationField;

		private string classCodeField;

		private string[] nullFlavorField;

		[XmlElementAttribute("realmCode", IsNullable = true, Order = 0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElementAttribute(Order = 1)]
		public allInfrastructureRoottypeId typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElementAttribute("templateId", IsNullable = true, Order = 2)]
		public allInfrastructureRoottemplateId[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElementAttribute("id", Order = 3)]
		public II[] id
		{
			get
			{
				return this.idField;
			}
			set
			{
				this.idField = value;
				this.RaisePropertyChanged("id");
			}
		}

		[XmlElementAttribute(Order = 4)]
		public CE code
		{
			get
			{
				return this.codeField;
			}
			set
			{
				this.codeField = value;
				this.RaisePropertyChanged("code");
			}
		}

		[XmlElementAttribute("addr", IsNullable = true, Order = 5)]
		public AD[] addr
		{
			get
			{
				return this.addrField;
			}
			set
			{
				this.addrField = value;
				this.RaisePropertyChanged("addr");
			}
		}

		[XmlElementAttribute("telecom", IsNullable = true, Order = 6)]
		public TEL[] telecom
		{
			get
			{
				return this.telecomField;
			}
			set
			{
				this.telecomField = value;
				this.RaisePropertyChanged("telecom");
			}
		}

		[XmlElementAttribute(Order = 7)]
		public RCMR_MT000002UV01Person assignedPerson
		{
			get
			{
				return this.assignedPersonField;
			}
			set
			{
				this.assignedPersonField = value;
				this.RaisePropertyChanged("assignedPerson");
			}
		}

		[XmlElementAttribute(Order = 8)]
		public RCMR_MT000002UV01AuthoringDevice assignedAuthoringDevice
		{
			get
			{
				return this.assignedAuthoringDeviceField;
			}
			set
			{
				this.assignedAuthoringDeviceField = value;
				this.RaisePropertyChanged("assignedAuthoringDevice");
			}
		}

		[XmlElementAttribute(Order = 9)]
		public COCT_MT150000UV02Organization representedOrganization
		{
			get
			{
				return this.representedOrganizationField;
			}
			set
			{
				this.representedOrganizationField = value;
				this.RaisePropertyChanged("representedOrganization");
			}
		}

		[XmlAttributeAttribute()]
		public string classCode
		{
			get
			{
				return this.classCodeField;
			}
			set
			{
				this.classCodeField = value;
				this.RaisePropertyChanged("classCode");
			}
		}

		[XmlAttributeAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(TypeName = "RCMR_MT000002UV01.Author", Namespace = "urn:hl7-org:v3")]
	public partial class RCMR_MT000002UV01Author : INotifyPropertyChanged
	{

		private CS[] realmCodeField;

		private allInfrastructureRoottypeId typeIdField;

		private allInfrastructureRoottemplateId[] templateIdField;

		private CE functionCodeField;

		private TS timeField;

		private RCMR_MT000002UV01AssignedAuthor assignedAuthorField;

		private string[] typeCodeField;

		private string[] nullFlavorField;

		[XmlElementAttribute("realmCode", IsNullable = true, Order = 0)]
		public CS[] realmCode
		{
			get
			{
				return this.realmCodeField;
			}
			set
			{
				this.realmCodeField = value;
				this.RaisePropertyChanged("realmCode");
			}
		}

		[XmlElementAttribute(Order = 1)]
		public allInfrastructureRoottypeId typeId
		{
			get
			{
				return this.typeIdField;
			}
			set
			{
				this.typeIdField = value;
				this.RaisePropertyChanged("typeId");
			}
		}

		[XmlElementAttribute("templateId", IsNullable = true, Order = 2)]
		public allInfrastructureRoottemplateId[] templateId
		{
			get
			{
				return this.templateIdField;
			}
			set
			{
				this.templateIdField = value;
				this.RaisePropertyChanged("templateId");
			}
		}

		[XmlElementAttribute(Order = 3)]
		public CE functionCode
		{
			get
			{
				return this.functionCodeField;
			}
			set
			{
				this.functionCodeField = value;
				this.RaisePropertyChanged("functionCode");
			}
		}

		[XmlElementAttribute(Order = 4)]
		public TS time
		{
			get
			{
				return this.timeField;
			}
			set
			{
				this.timeField = value;
				this.RaisePropertyChanged("time");
			}
		}

		[XmlElementAttribute(IsNullable = true, Order = 5)]
		public RCMR_MT000002UV01AssignedAuthor assignedAuthor
		{
			get
			{
				return this.assignedAuthorField;
			}
			set
			{
				this.assignedAuthorField = value;
				this.RaisePropertyChanged("assignedAuthor");
			}
		}

		[XmlAttributeAttribute()]
		public string[] typeCode
		{
			get
			{
				return this.typeCodeField;
			}
			set
			{
				this.typeCodeField = value;
				this.RaisePropertyChanged("typeCode");
			}
		}

		[XmlAttributeAttribute()]
		public string[] nullFlavor
		{
			get
			{
				return this.nullFlavorField;
			}
			set
			{
				this.nullFlavorField = value;
				this.RaisePropertyChanged("nullFlavor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
