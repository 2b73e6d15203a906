/*
 * Holds a settable database file path as a configuration value.
 */
namespace BelneVik.Mobile.Domain.Data.Interfaces
{
    public class DBConfig
    {
        public string DBPath { set; get; }
    }
}
