namespace Models.Base
{
	/// <summary>
	/// Min and Max are not checked against each other.
	/// </summary>
	public class Range
	{
		//Обертка для значения от мин до макс для того чтобы уменьшить кол-во аргументов в функциях
		public int Min { get; set; }
		public int Max { get; set; }
	}
}
