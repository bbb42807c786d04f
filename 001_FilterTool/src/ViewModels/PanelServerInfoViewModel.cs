/*
 * View model for each filter tab: the tab stays alive in the region, accepts any navigation
 * request, and shows a modal Yes/No message box each time a GlobalEvent is published through the
 * event aggregator.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using SimbaClient.Core.Base;
using SimbaClient.Core.Constant;
using SimbaClient.Core.Events;
using SimbaClient.Core.Models;
using System;
using System.Windows;

namespace FilterTool.ViewModels
{
    public class PanelServerInfoViewModel : RegionViewModelBase, ITabItemModel, IRegionMemberLifetime
    {
        private readonly IRegionManager _region;
        private readonly IEventAggregator _ea;
        public string Title { get; set; } = "概述";

        public bool IsStartupTab { get; } = true;
        public int TabItemIndex { get; } = int.MaxValue;

        /// <summary>
        /// KeepAlive true keeps the view in the region when it is deactivated, so the tab leaves
        /// only when it is removed, as the main panel's Closed handler does.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }

        public PanelServerInfoViewModel (IRegionManager regionManager, IEventAggregator ea)
            : base(regionManager)
        {
            _ea = ea;
            _region = regionManager;

            // 全局测试
            _ea.GetEvent<GlobalEvent>().Subscribe(GlobalMessageReceived);
        }


        void GlobalMessageReceived (object obj)
        {
            MessageBox.Show("内容", "标题", MessageBoxButton.YesNo, MessageBoxImage.Information);
        }

        /// <summary>
        /// Returning true lets navigation to this view reuse the existing instance.
        /// </summary>
        public override bool IsNavigationTarget (NavigationContext navigationContext)
        {
            return true;
        }
    }
}
