/*
 * Reads one segment of an inbound HL7 message, held as XML, into a business object. The
 * constructor parses the message and the partner's field-mapping XML, plus an optional find-table
 * mapping. Consume picks the mapping's HL7Segment for the segment type, builds a factory for the
 * target class, and uses the elements flagged Matching to find the object or create a new one. It
 * then writes each mapped field to that object or to an object on a dotted path below it. Coded
 * values are resolved to Guids through the find table or a database query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Neo.Core;
using Neo.Core.Qualifiers;
using log4net;

using cyviRix.Framework.Exceptions;
using cyviRix.Framework.Xml;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine
{
  public class HL7Consumer
  {
    /// <summary>
    /// Lets a caller replace the default find-or-create lookup; it receives the matching column
    /// values and the factory.
    /// </summary>
    public delegate Neo.Core.IEntityObject GetEntityObjectDelegate(Dictionary<string, string> matchingKeys, Neo.Framework.ObjectFactory factory);
    /// <summary>
    /// Lets a caller supply every field value; it gets the field name, the formatting text and the
    /// segment node as data.
    /// </summary>
    public delegate string GetFieldValueDelegate(string fieldName, string formatString, object data);

    protected static ILog logger = Logging.MyLogger;

    protected MessageXmlDefinition messageXmlDefintion;
    protected XmlLib xmlFindTableMapping;
    protected XmlLib xmlFieldMapping;
    protected XmlLib xmlMessage;
    protected ObjectContext objectContext;

    public HL7Consumer(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, string xmlMessage)
    {
      this.objectContext = objectContext;
      this.messageXmlDefintion = messageXmlDefintion;

      xmlFieldMapping = new XmlLib(messageXmlDefintion.FieldMappingTable);

      // Without a find-table mapping, GetMappedFieldValue goes straight to the database query.
      if (messageXmlDefintion.FindTableMappingXml != null)
      {
        xmlFindTableMapping = new XmlLib(messageXmlDefintion.FindTableMappingXml);
      }
      else
      {
        xmlFindTableMapping = null;
      }
      this.xmlMessage = new XmlLib(xmlMessage);
    }

    /// <summary>
    /// Splits at the first dot: "Patient.Person.Name" gives "Patient" and "Person.Name"; no dot or
    /// a leading dot gives null for both.
    /// </summary>
    protected void SplitBusinessObjectPath(string businessObjectWithPath, out string businessObject, out string businessObjectPath)
    {
      int ind = businessObjectWithPath.IndexOf('.');

      if (ind <= 0)
      {
        businessObject = null;
        businessObjectPath = null;
        return;
      }

      businessObject = businessObjectWithPath.Substring(0, ind);
      businessObjectPath = businessObjectWithPath.Substring(ind + 1, businessObjectWithPath.Length - ind - 1);
    }

    protected IEntityObject GetEntityObject(string segment, IEntityObjectList<ViewInterfaceMessageStructure> imsList,
      XmlElement segmentXml, string businessObject)
    {
      return null;
    }

    protected IEntityObject GetEntityObject(string segment, XmlNode segmentMappingNode, XmlNode segmentNode,
      string dataType, Neo.Framework.ObjectFactory factory, GetEntityObjectDelegate getEntityObjectDelegate)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();

      foreach (XmlElement element in segmentMappingNode.ChildNodes)
      {
        string businessObject = element.GetAttribute("BusinessObject");
        // Only elements whose BusinessObject equals dataType contribute keys; Consume always fills
        // dataType with the factory's class name when none is given.
        if ((dataType != null) || (StringLib.IsTrimmedStringEmpty(businessObject)))
        {
          if ((dataType == businessObject))
          {
            string matching = element.GetAttribute("Matching");
            if (matching == "true")
            {
              string fieldName = element.GetAttribute("FieldName");
              string findTableName = element.GetAttribute("FindTableName");
              string fortmatting = element.GetAttribute("Fortmatting");
              string xpath = element.GetAttribute("XPath");

              string fieldValue = GetFieldValue(xpath, fortmatting, segmentNode);
              // Dictionary.Add throws if two matching elements share a FieldName.
              keys.Add(fieldName, fieldValue);
            }
          }
        }
      }

      IEntityObject obj;

      if (getEntityObjectDelegate != null)
      {
        obj = getEntityObjectDelegate(keys, factory);
      }
      else
      {
        obj = GetEntityObject(keys, factory);
      }

      return obj;
    }

    /// <summary>
    /// Builds one condition per key and finds by them: no match creates a new object of the
    /// factory's class in its context, one match is returned, and more than one throws.
    /// </summary>
    protected IEntityObject GetEntityObject(Dictionary<string, string> matchingKeys, Neo.Framework.ObjectFactory factory)
    {
      DynamicQualifier qual = new DynamicQualifier();

      foreach (string columnName in matchingKeys.Keys)
      {
        string propertyValue = matchingKeys[columnName];

        qual.AppendCondition(columnName, propertyValue);
      }

      IList objs = factory.Find(qual.QualifierFormat);

      if (objs.Count == 0)
      {
        return factory.Context.CreateObject(factory.EntityMap.ConcreteObjectType);
      }

      if (objs.Count == 1)
      {
        return (IEntityObject)objs[0];
      }

      throw new ProcessorException("Could not uniquely identify the objet " + factory.EntityMap.ConcreteObjectType.ToString() + " using qualifier " + qual.Qualifer.ToString());
    }

    protected string GetFieldValue(string xPath, string formatString, XmlNode segmentNode)
    {
      XmlNode node = XmlLib.GetNode(segmentNode, xPath);
      if (node == null)
        return null;
      // XmlNode.Value is null for element nodes, so the XPath must select an attribute or text
      // node to yield text.
      return node.Value;
    }

    /// <summary>
    /// Resolves a coded value to a Guid. It first looks for an item whose mappedvalue equals the
    /// value in the find-table mapping and takes its uid attribute. Failing that, it queries rows
    /// of findBusinessObject whose column equals the value: no row gives Guid.Empty, one row gives
    /// its findTableGuidColumn, several throw.
    /// </summary>
    protected Guid GetMappedFieldValue(string xPath, string fieldName, string formatString, XmlNode segmentNode,
      string findTableName, string findBusinessObject, string findTableGuidColumn, string findTableNameColumn)
    {
      string val = GetFieldValue(xPath, formatString, segmentNode);

      Guid uid = Guid.Empty;
      if (xmlFindTableMapping != null)
      {
        // Example: findTableName Gender and value F look up Gender/item[@mappedvalue='F'].
        XmlElement uidElement = (XmlElement)xmlFindTableMapping.GetNode(findTableName + "/item[@mappedvalue=" + ToXPathLiteral(val) + "]");

        if (uidElement != null)
        {
          uid = new Guid(uidElement.GetAttribute("uid"));
        }
      }

      if (uid == Guid.Empty)
      {
        // If we got to this point, we need to find a way to match the values
        string businessObject;
        string column;

        ParseField(fieldName, out businessObject, out column);

        FetchSpecification fs = new FetchSpecification(ObjectContext.EntityMapFactory.GetMap(findBusinessObject));
        fs.Qualifier = Qualifier.Format(column + "={0}", val);

        IList objs = objectContext.GetObjects(fs, false);
        if (objs.Count == 0)
        {
          return Guid.Empty;
        }

        if (objs.Count == 1)
        {
          return (Guid)((IEntityObject)objs[0]).GetProperty(findTableGuidColumn);
        }
        else
        {
          throw new ProcessorException("Could not uniquely identify the objet " + findBusinessObject + " using qualifier " + column + " = " + val.ToString());
        }
      }
      return uid;
    }

    /// <summary>
    /// XPath 1.0 string literals have no escape, so the quote absent from the value is used; with
    /// both present, concat joins the pieces, as a'b"c becomes concat('a',"'",'b"c').
    /// </summary>
    private static string ToXPathLiteral(string value)
    {
      if (value == null)
        return "''";
      if (value.IndexOf('\'') < 0)
        return "'" + value + "'";
      if (value.IndexOf('"') < 0)
        return "\"" + value + "\"";
      return "concat('" + value.Replace("'", "',\"'\",'") + "')";
    }

    /// <summary>
    /// Everything before the last dot is the object path and the last part is the column:
    /// "Person.Address1.City" gives "Person.Address1" and "City", while "City" gives a null path.
    /// </summary>
    protected void ParseField(string fieldName, out string businessObject, out string column)
    {
      businessObject = null;
      column = null;

      string[] parselist = fieldName.Split('.');

      if (parselist.Length == 1)
      {
        column = parselist[0];
      }
      else if (parselist.Length > 1)
      {
        for (int ind = 0; ind < parselist.Length - 1; ind++)
        {
          if (ind > 0)
          {
            businessObject = businessObject + ".";
          }
          businessObject = businessObject + parselist[ind];
        }
        column = parselist[parselist.Length - 1];
      }
    }

    public void Consume(string segment, Type factoryType)
    {
      Consume(null, segment, null, factoryType, null, null);
    }

    public void Consume(XmlElement element, string segment, string dataType, Type factoryType,
      GetFieldValueDelegate getFieldValue, GetEntityObjectDelegate getEntityObjectDelegate)
    {
      XmlNode segmentFieldMappingNode = xmlFieldMapping.GetNode("HL7Segment[@type='" + segment + "']");
      if (segmentFieldMappingNode == null)
        return;

      // The factory class must have a constructor that takes the object context.
      Neo.Framework.ObjectFactory factory = Activator.CreateInstance(factoryType, objectContext) as Neo.Framework.ObjectFactory;

      if (StringLib.IsTrimmedStringEmpty(dataType))
      {
        dataType = factory.EntityMap.ConcreteObjectType.Name;
      }

      // The message node is selected by the segment name, for example PID.
      XmlNode segmentNode = xmlMessage.GetNode(segment);
      IEntityObject obj = GetEntityObject(segment, segmentFieldMappingNode, segmentNode, dataType, factory, getEntityObjectDelegate);

      foreach (XmlElement fieldMappingNode in segmentFieldMappingNode.ChildNodes)
      {
        string businessObject = fieldMappingNode.GetAttribute("BusinessObject");
        if ((dataType != null) || (StringLib.IsTrimmedStringEmpty(businessObject)))
        {
          if ((dataType == businessObject))
          {
            string fieldName = fieldMappingNode.GetAttribute("FieldName");
            string xpath = fieldMappingNode.GetAttribute("XPath");
            string formatting = fieldMappingNode.GetAttribute("Formatting");
            string findTableName = fieldMappingNode.GetAttribute("FindTableName");
            string findBusinessObject = fieldMappingNode.GetAttribute("FindBusinessObject");
            string findTableGuidColumn = fieldMappingNode.GetAttribute("FindTableGuidColumn");
            string findTableNameColumn = fieldMappingNode.GetAttribute("FindTableNameColumn");

            object val;
            // A custom getFieldValue gives the value of every field. Otherwise, with a
            // FindTableName the value written is a resolved Guid, else the raw field string.
            if (getFieldValue != null)
            {
              val = getFieldValue(fieldName, formatting, segmentNode);
            }
            else if (StringLib.IsTrimmedStringEmpty(findTableName))
            {
              val = GetFieldValue(xpath, formatting, segmentNode);
            }
            else
            {
              // A mapped field that resolves nothing yields Guid.Empty, not null, so it is still
              // written.
              val = GetMappedFieldValue(xpath, fieldName, formatting, segmentNode, findTableName,
                findBusinessObject, findTableGuidColumn, findTableNameColumn);
            }
            // A field the message omits has no value and is skipped, so it does not overwrite the
            // object's value.
            if (val == null)
            {
              continue;
            }

            string column;
            // This reuses businessObject, now holding the path before the column rather than the
            // mapping attribute.
            ParseField(fieldName, out businessObject, out column);

            IEntityObject baseObject = obj;
            if (!StringLib.IsTrimmedStringEmpty(businessObject))
            {
              // A dotted field name sets the property on the object reached by the path, so
              // "Person.LastName" sets LastName on the object's Person.
              baseObject = (IEntityObject)obj.GetPropertyPath(businessObject, false);
            }

            baseObject.SetProperty(column, val);
          }
        }
      }
    }
  }
}
