/*
 * Two source kinds; implicit numbering gives Valor 0, the default, and Campo 1.
 */
namespace MelveLin.Geral.LayoutArquivos.Enums;

public enum TipoOrigem
{
    Valor,
    Campo
}
