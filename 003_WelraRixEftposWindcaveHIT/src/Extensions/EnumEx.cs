/*
 * Converts enum values to and from the text of their DescriptionAttribute. When no attribute is
 * found, it falls back to the member name or number. GetValueFromDescription is the reverse of
 * GetDescription.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace WelraRix.Eftpos.WindcaveHIT.Extensions
{
	public static class EnumEx
	{
		public static string GetDescription(this Enum en)
		{
			// A value with no named member, such as an undefined number, yields no MemberInfo and
			// falls through to ToString, so 7 returns "7".
			MemberInfo[] memInfo = en.GetType().GetMember(en.ToString());

			if (memInfo != null && memInfo.Length > 0)
			{
				object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

				if (attrs != null && attrs.Length > 0)
				{
					return ((DescriptionAttribute)attrs[0]).Description;
				}
			}

			return en.ToString();
		}

		public static T GetValueFromDescription<T>(string description, T notFoundValue)
		{
			foreach (FieldInfo fieldInfo in typeof(T).GetFields())
			{
				DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(DescriptionAttribute));
				// A field that carries a description is matched only by that text, never by its
				// name, and the first match in field order wins.
				if (attribute != null)
				{
					if (attribute.Description == description)
					{
						return (T)fieldInfo.GetValue(null);
					}
				}
				else
				{
					if (fieldInfo.Name == description)
					{
						return (T)fieldInfo.GetValue(null);
					}
				}
			}
			return notFoundValue;
		}

		public static string _CastToEnumDescription<T>(this int enumValue)
		{
			if (Enum.IsDefined(typeof(T), enumValue))
			{
				var value = (T)Enum.ToObject(typeof(T), enumValue);
				DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (attributes != null && attributes.Length > 0)
				{
					return attributes[0].Description;
				}
				else
				{
					return value.ToString();
				}
			}
			else
			{
				// Numbers not defined on T come back as their decimal text.
				return enumValue.ToString();
			}
		}
	}
}
