/*
 * Accepts a record-channel trigger only when its Source is a MarshalTriggerChannelSource with a
 * non-null Channel, and reports the first failure.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{

	/// <summary>
	/// Триггер сигнала по Alarm
	/// </summary>
	public class TriggerRecordChannelValidator : IValidator<MarshalTriggerRecordChannel>
	{

		public ValidationResult Validate(MarshalTriggerRecordChannel element)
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
