using System;
using Neo.Core;
using StructureMap;

namespace cyviRix.FrameworkBO.Util.DependencyResolver
{
    /// <summary>
    /// The composition root over a StructureMap container (missing framework class, written from its callers).
    /// </summary>
    public class StructureMapCompositionRoot : ICompositionRoot
    {
        private readonly IContainer _container;

        public StructureMapCompositionRoot(IContainer container)
        {
            _container = container;
        }

        public object GetInstance(Type type)
        {
            return _container.GetInstance(type);
        }
    }
}
