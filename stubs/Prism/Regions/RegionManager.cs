// Stand-in for Prism's Prism.Regions.RegionManager (Prism is not served by the package registry).
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    /// <summary>
    /// Region manager; regions are added by the control they are bound to (see TabControlRegion).
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public IRegionCollection Regions { get; } = new RegionCollection();

        private class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    if (!_regions.TryGetValue(regionName, out IRegion region))
                    {
                        throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");
                    }
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                if (_regions.ContainsKey(region.Name))
                {
                    throw new ArgumentException($"Region with the given name is already registered: {region.Name}");
                }
                _regions.Add(region.Name, region);
            }
        }
    }
}
