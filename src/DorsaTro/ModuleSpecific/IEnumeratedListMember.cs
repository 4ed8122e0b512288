/*
 * Contract for an enumerated list entry with an ID, description, category and enabled flag.
 */
using System.Xml.Serialization;
using DorsaTro.CommonGui;

namespace DorsaTro.ModuleSpecific
{
    public interface IEnumeratedListMember
    {
        string Description { get; }
        int ID { get; }
        string Category { get; }
        bool Enabled { get; }
    }
}
