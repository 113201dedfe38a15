/// <summary>
/// Five currencies, numbered 0 to 4 in this order.
/// </summary>
public enum Currency {
	coins, rubies, sapphires, emeralds, diamonds
}
