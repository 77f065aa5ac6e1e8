/*
 * Pairs an account's nullable id with its name.
 */
namespace LogicTier.Models
{
    public class Account
    {
        public int? AccountId { get; set; }
        public string AccountName { get; set; }
    }
}
