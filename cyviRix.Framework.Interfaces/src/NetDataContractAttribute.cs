using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// Operation behaviour: the operation's messages are serialized with the NetDataContractSerializer
    /// (full .NET type information) in place of the DataContractSerializer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NetDataContractAttribute : Attribute, IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription description, BindingParameterCollection parameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription description, ClientOperation proxy)
        {
            ReplaceSerializerBehavior(description);
        }

        public void ApplyDispatchBehavior(OperationDescription description, DispatchOperation dispatch)
        {
            ReplaceSerializerBehavior(description);
        }

        public void Validate(OperationDescription description)
        {
        }

        /// <summary>
        /// ApplyClientBehavior and ApplyDispatchBehavior both call this on the same description, so
        /// a second call must leave the first result in place.
        /// </summary>
        private static void ReplaceSerializerBehavior(OperationDescription description)
        {
            DataContractSerializerOperationBehavior behavior = description.Behaviors.Find<DataContractSerializerOperationBehavior>();
            // Find also returns this subclass, because it derives from the base type, so the type
            // test stops a repeat replacement. If no DataContractSerializerOperationBehavior is
            // present, the operation keeps its serializer.
            if (behavior != null && !(behavior is NetDataContractSerializerOperationBehavior))
            {
                description.Behaviors.Remove(behavior);
                description.Behaviors.Add(new NetDataContractSerializerOperationBehavior(description));
            }
        }

        private sealed class NetDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
        {
            public NetDataContractSerializerOperationBehavior(OperationDescription description) : base(description)
            {
            }

            /// <summary>
            /// Type and knownTypes are ignored because the serializer writes CLR type names into
            /// the message, so both ends need the same assemblies.
            /// </summary>
            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                return new NetDataContractSerializer(name, ns);
            }

            public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
            {
                return new NetDataContractSerializer(name, ns);
            }
        }
    }
}
