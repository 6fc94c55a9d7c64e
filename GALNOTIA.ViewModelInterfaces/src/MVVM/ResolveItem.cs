using System;

namespace GALNOTIA.MVVM
{
    /// <summary>
    /// One entry of ViewFactoryBase.ViewModelToView: the view shown for a view model type in a
    /// context (null for the default).
    /// </summary>
    public class ResolveItem
    {
        public ResolveItem(Type viewModelType, string context, Type viewType)
        {
            ViewModelType = viewModelType;
            Context = context;
            ViewType = viewType;
        }

        public Type ViewModelType { get; private set; }

        public string Context { get; private set; }

        public Type ViewType { get; private set; }
    }
}
