/*
 * Holds the list of additional grid elements set up in the asset, each with an id and a price, and
 * answers three queries on it. GetRandomArrayByCartTotal draws random elements until their prices
 * add up to at least a required total. InfinityLevelGoal uses it to choose what to spawn. The
 * other two methods look an element up by price or by id.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "AdditionalGameElementsConfig", menuName = "ScriptableObjects/Configs/AdditionalGameElementsConfig", order = 1)]
public class AdditionalGameElementsConfig : ScriptableObject
{
    public AdditionalGameElement[] additionalGameElements;

    public AdditionalGameElement[] GetRandomArrayByCartTotal(int requiredTotal)
    {
        if (additionalGameElements.Length == 0)
        {
            Debug.LogError("additionalGameElements array is empty");
            return new AdditionalGameElement[0];
        }

        var result = new System.Collections.Generic.List<AdditionalGameElement>();
        // The filter is strict: an element priced exactly at the total is never chosen. If nothing
        // passes it, the cheapest element is picked instead; requiredTotal 0 or less picks none.
        var availableElements =
            additionalGameElements.Where(x => x.price < requiredTotal).ToArray();
        if (availableElements.Length == 0)
            availableElements = new[] { additionalGameElements.OrderBy(x => x.price).First() };

        var currentTotal = 0;
        // Example: a total of 10 with prices 3, 5 and 10 leaves 3 and 5 to draw from. Draws of 5,
        // 3 and 3 stop at 11, so the sum can pass the total by less than the last price drawn.
        while (currentTotal < requiredTotal)
        {
            // Random here resolves to the project's seeded Random class, whose int Range excludes
            // the upper bound, so index always lies between 0 and Length - 1.
            var index = Random.Range(0, availableElements.Length);
            var element = availableElements[index];
            currentTotal += element.price;
            result.Add(element);
        }

        return result.ToArray();
    }

    public AdditionalGameElement GetAdditionalGameElementByPrice(int price)
    {
        // Returns the first match in array order, or null when no element has that price.
        return additionalGameElements.FirstOrDefault(x => x.price == price);
    }

    public AdditionalGameElement GetAdditionalGameElementById(int id)
    {
        return additionalGameElements.FirstOrDefault(x => x.id == id);
    }
}

[System.Serializable]
public class AdditionalGameElement
{
    public int id;
    public int price;
}
