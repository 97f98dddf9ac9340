/*
 * Three premium choice levels, Low, Medium and High, with implicit values 0, 1 and 2.
 */
namespace StoryCore.Enums
{
    public enum PremiumChoiceTypes
    {
        Low,
        Medium,
        High
    }
}
