/*
 * Builds a sender from an assembly-qualified type name. Types marked with
 * JobDependencyInjectionAttribute are resolved through the composition root so their dependencies
 * are injected, and every other type is instantiated by TypeResolver.
 */
using System;
using System.Reflection;
using StructureMap;
using Neo.Core;
using Framework.Activation;
using cyviRix.Prm.BusinessObject;
using ApplicationServer.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    public class CorepointSenderFactory : ICorepointSenderFactory
    {
        readonly ICompositionRoot _compositionRoot;

        public CorepointSenderFactory(ICompositionRoot compositionRoot)
        {
            _compositionRoot = compositionRoot;
        }

        public ICorepointSender Create(string aqn)
        {
            object instance;
            {
                Type type = TypeResolver.GetTypeWithPartialName(aqn, true);

                var dependency = type.GetCustomAttribute<CustomAttributes.JobDependencyInjectionAttribute>();
                if (dependency != null)
                    instance = _compositionRoot.GetInstance(type);
                else
                    instance = TypeResolver.CreateInstance(aqn);
            }

            // The cast throws InvalidCastException if the resolved type does not implement
            // ICorepointSender.
            return (ICorepointSender)instance;
        }
    }
}
