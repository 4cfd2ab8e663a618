/*
 * Four greeting values fixed explicitly at 0 to 3.
 */
namespace Evvevo.POS.Core.Helpers
{
    public enum GreetingsContent
    {
        GoodMorning = 0,
        GoodAfternoon = 1,
        GoodEvening = 2,
        GoodNignt = 3
    }
}
