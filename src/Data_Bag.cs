using System.Collections.Generic;

public class Data_Bag
{
    public string bag_id;
    public string bag_perfab;
    public string bag_name;
    public string bag_desc;
    public string bag_icon;
    public string bag_isDrop;
    /// <summary>
    /// this is used to make sure the player don't put too much goods in bag
    /// </summary>
    public int bag_maxNum;
    public string bag_type;

    /// <summary>
    /// if bag is elf please refer to this
    /// [bag_id,Data_Bag_Argment]
    /// bag_id := good_type
    /// </summary>
    public Dictionary<string, int> bag_dict_argment;

    public string bag_goods_type;

    /// <summary>
    /// the data for dividing
    /// </summary>
    /// <returns></returns>
    public Data_Bag_Argment GetBagArgment()
    {
        // Only the first entry is read. {"30": 100} gives baseCatchRate 30 and randomCatchRate
        // 100. A non-numeric key makes int.Parse throw FormatException.
        foreach (var pair in bag_dict_argment)
        {
            Data_Bag_Argment argment = new Data_Bag_Argment();
            argment.baseCatchRate = int.Parse(pair.Key);
            argment.randomCatchRate = pair.Value;
            return argment;

        }

        // Reached when the dictionary holds no entries.
        return null;
    }

}

public class Data_Bag_Argment
{

    /// <summary>
    /// the percentage baseCatchRate = baetCatchRate/randomCatchRate
    /// </summary>
    public int baseCatchRate;
    public int randomCatchRate;
}
