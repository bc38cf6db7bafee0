/*
 * Defines a contract for types exposing a settable boolean Translatable flag.
 */
namespace BeltaVan.Multilang
{
    internal interface ITranslatable
    {
        bool Translatable { get; set; }
    }
}
