/*
 * One name and value pair, as read from a configuration line.
 */
namespace DatabaseControl
{
    public class Config
    {
        public string varName;
        public string value;
    }
}
