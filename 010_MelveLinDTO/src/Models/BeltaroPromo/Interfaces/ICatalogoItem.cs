/*
 * Contract for a catalogue item: an operation string, a name and a code.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Interfaces;

public interface ICatalogoItem
{
    #region Propriedades

    string Operation { get; set; }

    string Name { get; set; }

    string Code { get; set; }

    #endregion
}
