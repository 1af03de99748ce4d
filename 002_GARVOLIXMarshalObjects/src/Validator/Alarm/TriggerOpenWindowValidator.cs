/*
 * Accepts an open-window trigger only when its Source is a MarshalTriggerSurvSource whose SurvGrid
 * is set, and reports the first failure.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{

	/// <summary>
	/// Триггер открытия окна
	/// </summary>
	public class TriggerOpenWindowValidator : IValidator<MarshalTriggerOpenWindow>
	{

		public ValidationResult Validate(MarshalTriggerOpenWindow element)
		{
			// A null Source, or a Source of any other type, becomes null here and is reported as a
			// missing source.
			var source = element.Source as MarshalTriggerSurvSource;
			
			if (source == null)						
				return new ValidationResult(ResourceValidate.MarshalTriggerSource_IsNull);


			if (source.SurvGrid == null)	
				return new ValidationResult(ResourceValidate.MarshalTriggerSource_SurvIsNull);
			
			return new ValidationResult();
		}

	}

}
