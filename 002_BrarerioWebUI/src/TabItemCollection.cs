/*
 * Restricts a control collection to TabItem children. Add, AddAt and Remove throw
 * ArgumentException for any other control, and the indexer casts items back to TabItem.
 */
using System;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;

namespace Brarerio.Web.UI
{
    /// <summary>
    /// TabItem控件的集合
    /// </summary>
    [AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	[AspNetHostingPermission(SecurityAction.InheritanceDemand, Level=AspNetHostingPermissionLevel.Minimal)]
	public class TabItemCollection: ControlCollection {
        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="owner">TabControl</param>
		public TabItemCollection(Control owner)
		: base(owner) { }
		
		
		/// <summary>
		/// 返回每个控件
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		public new TabItem this[int i] {
			get {
				// This indexer hides the base one only when the collection is used through the
				// TabItemCollection type.
				return (TabItem)base[i];
			}
		}
		
		public override void Add(Control value) {
			if (! (value is TabItem)) {
				throw new System.ArgumentException("您设置的控件必须是TabItem服务器端控件");
			}
			base.Add(value);
		}
		
		public override void AddAt(int index, Control value) {
			if (! (value is TabItem)) {
				throw new System.ArgumentException("您设置的控件必须是TabItem服务器端控件");
			}
			base.AddAt(index,value);
		}
		
		public override void Remove(Control value) {
			// Removing a control that is not a TabItem throws instead of being ignored.
			if (! (value is TabItem)) {
				throw new System.ArgumentException("您设置的控件必须是TabItem服务器端控件");
			}
			base.Remove(value);
		}
		
		public override void RemoveAt(int index) {
			// An index carries no type to check, so the item is removed directly.
			base.RemoveAt(index);
		}
	}
}
