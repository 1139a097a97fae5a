/*
 * Fills a partner's field-mapping XML with values for one visit and returns it as the outgoing
 * message. GenerateMessage reads the formatting template id from the mapping, loads the visit and
 * the patient's person, renders the visit note as text through TemplateInterpreter and
 * Base64-encodes its UTF-8 bytes. It then walks the mapping root's child elements, resolving names
 * that begin with Person., Patient. or Visit. through GetProperty and putting the encoded note
 * into VisitText. GetField, GetFieldObject and RebuildName resolve deeper dotted paths
 * recursively, and SetNodeValue writes each value back into the same document. The other
 * IInterfaceProcessor members throw NotSupportedException.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Neo.Framework;
using Neo.Core;
using Neo.Fox;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using FrameworkBO.FormattingTemplates;

namespace cyviRix.Framework.InterfaceEngine.Processor
{
    public class Base64VisitNoteProcessor : IBase64VisitNoteProcessor, IInterfaceProcessor
    {
        #region IInterfaceProcessor Members

        /// <summary>
        /// Visit notes are only generated, through the IBase64VisitNoteProcessor overload that
        /// MessageProcessor calls for this processor.
        /// </summary>
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, Guid uid, string objectType,
            string actionType, string context, Guid HL7ActionTypeObjectUid) => throw new NotSupportedException("Visit notes need the database context.");

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
            => throw new NotSupportedException("Visit notes are only sent.");

        public bool HandleErrors => false;

        public string GenerateMessage(IDBContext dBContext, ObjectContext objectContext, Guid hl7MessageUid, Guid hl7ActionTypeObjectUid, Guid uid, MessageXmlDefinition messageXmlDefinition)
        {
            // The mapping XML serves twice: it supplies the template id, and it is the message
            // body that gets filled in and returned.
            if (string.IsNullOrEmpty(messageXmlDefinition.FieldMappingTable))
            {
                throw new Exception("Error finding FieldMappinngTable");
            }


            //Get the VisitNoteTemplate defined on the HL7Partner
            XmlDocument _fmt = new XmlDocument();
            _fmt.LoadXml(messageXmlDefinition.FieldMappingTable);
            // The first FormattingTemplateUid element anywhere in the mapping supplies the
            // template. The loop below never changes that element, since its name has none of the
            // mapped prefixes and is not VisitText.
            string _TemplateUid = _fmt.SelectSingleNode("//FormattingTemplateUid").InnerText;
            if (string.IsNullOrEmpty(_TemplateUid))
            {
                throw new Exception("Error finding formatting template.");
            }

            Visit _visit = new VisitFactory(objectContext).FindFirst("VisitUid = {0}", uid);
            if (_visit == null)
            {
                throw new Exception("Error finding Visit with uid: " + uid);
            }

            //Get the person
            Person person = new PersonFactory(objectContext).FindFirst("PersonUid = {0}", _visit.Patient.PersonUid);
            // Person fields are read from the person record of the visit's patient, which is found
            // through Patient.PersonUid.
            if (person == null)
            {
                throw new Exception("Error finding Person with uid: " + _visit.Patient.PersonUid);
            }
            TemplateInterpreter interpreter = new TemplateInterpreter();
            // The note is rendered as plain text with PrmServerTextControl for this visit and
            // template. new Guid throws FormatException if the template id text is not a Guid.
            byte[] _data = Encoding.UTF8.GetBytes(interpreter.InterpretToText<PrmServerTextControl>(dBContext, _visit.VisitUid, new Guid(_TemplateUid)));

            //if the note was not found, throw an exception
            if (string.IsNullOrEmpty(_data[0].ToString()))
            {
                throw new Exception("Error generating visit note with visituid: " + uid + " and templateuid: ");
            }
            // VisitText carries the note as Base64 of its UTF-8 bytes, so the text can sit inside
            // the XML without escaping.
            string _base64Text = Convert.ToBase64String(_data);


            // Only the direct children of the document's root element are mapped, and each child's
            // element name is the field path.
            string _nodeRoot = "//" + _fmt.DocumentElement.Name + "/";
            XmlNodeList _nodes = _fmt.SelectNodes(_nodeRoot + "*");
            for (int _i = 0; _i < _nodes.Count; _i++)
            {
                // The element name is the whole field path, e.g. "Person.Address.City". Names
                // other than VisitText that lack one of the three prefixes are left untouched.
                string _fieldName = _nodes[_i].Name;
                string _fieldValue = "";
                string _baseObject = "";
                string _specialField = "";
                //Split the string to determine the special treatment that is required.
                if (_fieldName.StartsWith("Person.") || _fieldName.StartsWith("Patient.") || _fieldName.StartsWith("Visit."))
                {
                    // Strips the prefix, so "Person.Address.City" gives "Address.City", and the
                    // next step takes "Address" as the property to read first. "Person.LastName"
                    // gives "LastName" with no special field.
                    _baseObject = _fieldName.Substring(_fieldName.IndexOf('.') + 1);
                    object _obj = null;

                    try
                    {
                        if (_baseObject.Contains('.'))
                        {
                            _specialField = _baseObject.Substring(0, _baseObject.IndexOf('.'));
                        }

                        // The three prefixes exclude one another, so one lookup runs. It reads the
                        // first path segment from the person, the patient or the visit.
                        if (_fieldName.StartsWith("Person."))
                        {
                            //Define the object to pull property from
                            _obj = string.IsNullOrEmpty(_specialField) ? person.GetProperty(_baseObject) : person.GetProperty(_specialField);
                        }

                        if (_fieldName.StartsWith("Patient."))
                        {
                            _obj = string.IsNullOrEmpty(_specialField) ? _visit.Patient.GetProperty(_baseObject) : _visit.Patient.GetProperty(_specialField);
                        }

                        if (_fieldName.StartsWith("Visit."))
                        {
                            _obj = string.IsNullOrEmpty(_specialField) ? _visit.GetProperty(_baseObject) : _visit.GetProperty(_specialField);
                        }

                        // Strings, dates, Guids, primitives and decimals are written as they are.
                        // Any other value is treated as an object and read one level further.
                        if (_obj.GetType() == typeof(string) || _obj.GetType() == typeof(NeoDate) ||
                            _obj.GetType() == typeof(Types.PrmDateTime) || _obj.GetType() == typeof(DateTime) || _obj.GetType() == typeof(Guid) ||
                            _obj.GetType().IsPrimitive || _obj.GetType() == typeof(decimal))
                        {
                            // A null property value throws on GetType above and lands in the
                            // catch, so the element keeps its mapping text.
                            _fieldValue = _obj.ToString() ?? "";
                        }
                        else
                        {
                            // Objects that expose a GetProperty method are read one level further.
                            // Any other non-simple value leaves _fieldValue empty, so the element
                            // is not written.
                            if (IsValidType(_obj.GetType()))
                            {
                                // Drops the first segment, so "Address.City" becomes "City". If
                                // dots remain, as in "A.B.C" to "B.C", the rest of the path is
                                // resolved starting from this object.
                                _baseObject = _baseObject.Substring(_baseObject.IndexOf('.') + 1);
                                if (_baseObject.Contains('.'))
                                {
                                    // Paths with three or more segments after the prefix go
                                    // through GetField. For example, "Visit.A.B.C" arrives here as
                                    // "B.C": B is read from the A object, then C from that.
                                    _fieldValue = GetField((IEntityObject)_obj, _baseObject).ToString();
                                }
                                else
                                {
                                    _fieldValue = ((IGeneralObject)_obj).GetProperty(_baseObject).ToString() ?? "";
                                }
                            }
                        }
                    }
                    catch
                    {
                        //Error getting the property for the fieldName (Not all objects have the same properties).  Ignore for now.
                        Console.WriteLine("Could not find value for " + _fieldName);
                        // Any failure in the lookup skips this element and leaves its text as it
                        // was in the mapping.
                        continue;
                    }
                }


                if (_fieldName.Equals("VisitText"))
                {
                    // VisitText has no prefix, so it never enters the lookup above and always
                    // receives the encoded note.
                    _fieldValue = _base64Text;
                }

                // Empty values are not written, so the element keeps whatever the mapping held.
                if (!string.IsNullOrEmpty(_fieldValue))
                {
                    // The path selects the first element with this name under the root. If a name
                    // repeats, every pass writes to that first element and the later duplicates
                    // keep their text.
                    SetNodeValue(ref _fmt, _nodeRoot + _fieldName, _fieldValue);
                }

            }
            // The returned message is the whole mapping document with the resolved values in
            // place.
            return _fmt.InnerXml;
        }

        /// <summary>
        /// Entry point for resolving a dotted path on an entity. GetFieldObject calls back into it
        /// for each further segment, so the two recurse until one segment is left.
        /// </summary>
        private Object GetField(IEntityObject objVisit, string propName)
        {

            object _f = null;
            _f = GetFieldObject(objVisit, propName);

            return _f;
        }

        private Object GetFieldObject(IEntityObject objVisit, string propName)
        {
            object _f = null;

            String[] _pieces = propName.Split('.');

            // If the first segment repeats the entity's own table name, compared without case,
            // that segment is removed. On an object whose table is Address, "Address.City" becomes
            // "City".
            if (_pieces[0].Equals(objVisit.Row.Table.TableName, StringComparison.OrdinalIgnoreCase))
            {
                propName = propName.Substring(objVisit.Row.Table.TableName.Length + 1);
                _pieces = propName.Split('.');
            }

            try
            {
                // For example, with "B.C", B is read from this object and "C" is resolved on the
                // result. A null B yields an empty string instead of recursing.
                if (_pieces.Length > 1)
                {
                    //recursively dig deeper.  we're asking for an object of an object
                    string _f1 = _pieces[0];
                    object _oj = ((IGeneralObject)objVisit).GetProperty(_f1);

                    if (_oj == null)
                    {
                        _f = "";
                    }
                    else
                    {
                        string _newpropName = RebuildName(_pieces, 1);
                        IEntityObject _nobj = (IEntityObject)_oj;
                        _f = GetField(_nobj, _newpropName);
                    }
                }
                else
                {
                    _f = ((IGeneralObject)objVisit).GetProperty(propName);
                }
            }
            catch
            {
                // Any failure on the way, such as a missing property or a segment value that is
                // not an entity, makes the whole lookup return an empty string.
                _f = "";
            }

            return _f;
        }

        /// <summary>
        /// Joins the pieces from startingIndex to the end with dots, e.g. ["A","B","C"] from 1
        /// gives "B.C". A start past the end gives an empty string.
        /// </summary>
        private string RebuildName(string[] pieces, int startingIndex)
        {
            StringBuilder _name = new StringBuilder();

            for (int _i = startingIndex; _i <= pieces.GetUpperBound(0); _i++)
            {
                if (_i > startingIndex)
                {
                    _name.Append(".");
                }
                _name.Append(pieces[_i]);
            }
            return _name.ToString();
        }


        /// <summary>
        /// Sets the message placeholder in the message xml document with the value provided.  
        /// The result is returned as an XmlDocument.
        /// </summary>
        public void SetNodeValue(ref XmlDocument message, string nodePath, string nodeValue)
        {
            // SelectSingleNode returns the first element matching the path in document order, and
            // only that element is changed.
            message.SelectSingleNode(nodePath).InnerText = nodeValue;
        }

        /// <summary>
        /// Returns true when the type has a public method named GetProperty. Several overloads make
        /// GetMethod throw AmbiguousMatchException, which still means such a method exists.
        /// </summary>
        private bool IsValidType(Type objType)
        {
            try
            {
                if (objType.GetMethod("GetProperty") != null)
                {
                    return true;
                }
            }
            catch (System.Reflection.AmbiguousMatchException)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
