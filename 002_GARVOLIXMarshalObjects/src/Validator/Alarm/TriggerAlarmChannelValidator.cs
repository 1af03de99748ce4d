/*
 * Accepts an alarm-channel trigger only when its Source is a MarshalTriggerChannelSource with a
 * non-null Channel, and reports the first failure.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{

	/// <summary>
	/// Триггер сигнала по каналу сегнализации
	/// </summary>
	public class TriggerAlarmChannelValidator : IValidator<MarshalTriggerAlarmChannel>
	{

		public ValidationResult Validate(MarshalTriggerAlarmChannel element)
		{
			// A null Source, or a Source of any other type, becomes null here and is reported as a
			// missing source.
			var channelSource = element.Source as MarshalTriggerChannelSource;

			if (channelSource == null)						
				return new ValidationResult(ResourceValidate.MarshalTriggerSource_IsNull);


			if (channelSource.Channel == null)	
				return new ValidationResult(ResourceValidate.MarshalTriggerSource_ChannelIsNull);

			return new ValidationResult();
		}

	}

}
