using Prism.Mvvm;
using Prism.Regions;

namespace SimbaClient.Core.Base
{
    /// <summary>
    /// 区域视图模型基类
    /// </summary>
    public abstract class RegionViewModelBase : BindableBase
    {
        protected RegionViewModelBase (IRegionManager regionManager)
        {
        }

        /// <summary>
        /// Whether navigation reuses this instance.
        /// </summary>
        public abstract bool IsNavigationTarget (NavigationContext navigationContext);
    }
}
