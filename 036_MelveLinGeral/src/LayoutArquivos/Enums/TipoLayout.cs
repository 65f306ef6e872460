/*
 * Explicit values fix each layout kind's number; Separado, being 0, is also the default.
 */
namespace MelveLin.Geral.LayoutArquivos.Enums;

public enum TipoLayout
{
    Separado = 0,
    Fixo = 1,
    FixoSeparado = 2
}
