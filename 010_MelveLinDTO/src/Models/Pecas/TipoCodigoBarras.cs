/*
 * Barcode symbologies 1 to 3, with 0, Indefinido, meaning none is chosen.
 */
namespace MelveLin.DTO.Models.Pecas;

public enum TipoCodigoBarras
{
    Indefinido = 0,
    Ean13 = 1,
    Code39 = 2,
    Code128 = 3
}
