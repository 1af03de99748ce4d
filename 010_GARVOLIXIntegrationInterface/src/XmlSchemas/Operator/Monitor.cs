using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Operator
{
	/// <summary>
	/// X and Y place the top left corner of the window on the monitor with this Number.
	/// </summary>
	[DataContract]
	public class Monitor
	{
		[DataMember]
		public int Number;

		[DataMember]
		public double X; //x координата левого верхнего угла окна

		[DataMember]
		public double Y; // y координата левого верхнего угла окна
	}
}
