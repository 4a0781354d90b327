/*
 * Static helpers for purchase items and type names. CreateIapItem and TryAddBonusLvl build an
 * IapItem from an IIapItem, filling the sub sid or the bonus flag only when the item also
 * implements the matching interface. GetStaticTypes uses reflection to list the product name of
 * every public static IapType field in the IapTypes static classes. GetTypeForStatistics reduces a
 * product id to its short type word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IAPSystem.IapTypes;
using UnityEngine;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace IAPSystem {

	public static class IapExtensions
	{
		/// <summary>
		/// The body must be a plain member access such as () =&gt; Coins2, or the cast throws; the
		/// result is only the member name, "Coins2".
		/// </summary>
		public static string GetPropName<TResult>(Expression<Func<TResult>> expression)
		{
			var memberExpression = (MemberExpression)expression.Body;
			var propertyName = memberExpression.Member.Name;
			return propertyName;
		}

		public static string[] GetStaticTypes()
		{
			var nspace = "IAPSystem.IapTypes";
			// Static classes show up through reflection as both abstract and sealed, which the
			// next filter relies on.
			var allTypes = Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsClass && t.Namespace == nspace);
			var staticClasses = allTypes.ToList()
										.Where(type => type.IsAbstract && type.IsSealed)
										.ToList();

			var allStaticFields = new List<FieldInfo>();
			foreach (var sclass in staticClasses) 
			{
				var allClassFields = sclass.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
				allStaticFields.AddRange(allClassFields);
			}

			// Every public static field found is cast to IapType, so a field of another type in
			// these classes would throw here.
			var allIapValues = allStaticFields.Select(field => (IapType)field.GetValue(null)).Select(iapvalue => iapvalue.IapName);

			return allIapValues.ToArray();
		}
		
		public static string GetBundleIdentifierApplication ()
		{
			Debug.LogError("No Application.identifier");
			return string.Empty;
		}

		public static IapItem TryAddBonusLvl(IapItem iapItem, IIapItem iitem)
		{
			var bonusItem = GetBonusItem(iitem);

			if (bonusItem == null)
			{
				return iapItem;
			}
			iapItem.Bonus = bonusItem.IsBonusLvlNow();
			return iapItem;
		}

		public static IapItem CreateIapItem(IIapItem iitem)
		{
			// Bonus is left false here; TryAddBonusLvl sets it as a separate step.
			var iapItem = new IapItem {CurType = iitem.GetIapType(), ActionId = iitem.GetSid()	};
			iapItem = TryAddSubSidIapItem(iitem, iapItem);
			return iapItem;

		}
	
		public static IIapBonus GetBonusItem(IIapItem item)
		{
			var bonusItem = item as IIapBonus;
			return bonusItem;
		}

		private static IapItem TryAddSubSidIapItem(IIapItem iitem, IapItem iapItem)
		{
			var subSidItem = iitem as IIapSubItem;
			if (subSidItem == null)
			{
				return iapItem;
			}
			iapItem.ActionSubId = subSidItem.GetSubSid();
			return iapItem;
		}
		
		public static string GetTypeForStatistics(string actionName)
		{
			// The first replace strips everything up to the last dot when the id has at least
			// three dots; the second strips everything up to the last underscore. Example:
			// "a.b.c.5_actions" becomes "5_actions", then "actions".
			var actionType = @"(.*\.){3}";
			
			actionType = Regex.Replace(actionName, actionType, string.Empty);

			var fixActionType = ".*_";
			
			var type = Regex.Replace(actionType, fixActionType, string.Empty);
			
			return type;
		}
		
	}
}
