/// <summary>
/// A carrot icon that flies to its target, then moves its amount from carrotsAmountToAdd into the
/// carrots, as FoodPopup does for food, and switches itself off.
/// </summary>
public class CarrotPopup : CoinPopup
{
    protected override void HandOver()
    {
        SavingScript savingScript = SavingScript.instance;
        if (savingScript.carrotsAmountToAdd > 0)
        {
            savingScript.carrotsAmountToAdd -= amountInOnePopup;
            savingScript.carrots += amountInOnePopup;
        }
    }
}
