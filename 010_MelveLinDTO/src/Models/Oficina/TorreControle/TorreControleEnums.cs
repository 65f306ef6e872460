/*
 * Options for the TorreControle screens: sort order, CDT screen and query kind. Only the sort enum
 * starts at 0.
 */
namespace MelveLin.DTO.Models.Oficina.TorreControle;

public enum EnumTorreControleParametroOrdenacao
{
    Chassi,
    DataPrometida,
    OrdemServico
}

public enum EnumTorreControleParametroTelaCDT
{
    ManutencaoCDT = 1,
    LancamentoCDT = 2
}

public enum EnumTorreControleTipoConsulta
{
    Categoria = 1,
    Secao = 2
}
