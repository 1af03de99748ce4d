/*
 * Marks a property as a personal setting to be saved and names the key it is stored under. Only
 * properties may carry it.
 */
using System;

namespace GARVOLIX.MarshalObjects.Utils
{
	/// <summary>
	/// Класс отвечает за сохранение параметра. Получает имя парамаетра по которому
	/// сохранится персанальная настройка, так же является обозначаемым признаком на котором основывается то,
	/// какие свойства класса нужно сохранить.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SettingForSaveAttribute : Attribute
	{
		/// <summary>
		/// Имя свойства.
		/// </summary>
		public string PropertyName { get; private set; }

		/// <summary>
		/// Создает экземпляр атрибута <see cref="SettingForSaveAttribute"/> с указанным именем искомого свойства, по которому производится поиск и сохранение.
		/// </summary>
		/// <param name="propertyName">Имя свойства.</param>
		public SettingForSaveAttribute(string propertyName)
		{
			// The name is stored as given, with no check for null or empty. It cannot be changed
			// afterwards because the setter is private.
			PropertyName = propertyName;
		}
	}
}
