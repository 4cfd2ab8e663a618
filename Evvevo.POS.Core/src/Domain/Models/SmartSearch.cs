using System;

namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// SmartSearch model
    /// </summary>
    public class SmartSearch
    {
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        public Int64 Id { get; set; }

        /// <summary>
        /// Gets or Sets IsVerticalBase
        /// </summary>
        public bool IsVerticalBase { get; set; }

        /// <summary>
        /// Gets or Sets BindView 
        /// </summary>
        public BindView BindView { get; set; }

        /// <summary>
        ///  Gets or Sets IsSubCategory 
        /// </summary>
        public bool IsSubCategory { get; set; }

        /// <summary>
        /// Gets or Sets Content 
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// Gets or Sets ResourceName 
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// Gets or Sets UI ResourceName 
        /// </summary>
        public string UIResourceName { get; set; }

        /// <summary>
        /// Gets or Sets Touch UI ResourceName 
        /// </summary>
        public string UITouchResourceName { get; set; }
    }
}
