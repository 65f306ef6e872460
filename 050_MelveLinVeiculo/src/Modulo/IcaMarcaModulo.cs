/*
 * Brand lookup over ICA_MARCA built the same way as the other Ica lookups. ID and NOME appear as
 * Código and Descrição, and the filter's Selecionados are passed through as the current selection.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo;

public class IcaMarcaModulo : BuscaSelRegistro
{
    public SelRegistro SelRegistroIcaMarca(IcaMarcaModulo pFiltro, int Indice = 0, bool fMultiplaEscolha = false)
    {
        var _pesquisa = new SelRegistro()
        {
            fChaveTipoString = false,
            fCampoChave = "Código;Descrição",
            fSeparadorCampo = ",",
            fSeparadorRegistro = ";",
            Colunas = new string[] { "Código", "Descrição" },
            fIndice = 0,
            fMultiplaEscolha = fMultiplaEscolha,
            fSelecionados = pFiltro.Selecionados
        };
        // Any Indice other than 0 leaves fCommandText unset before execute runs.
        if (Indice == 0)
        {
            _pesquisa.fCommandText = "select ID, NOME from ICA_MARCA";
        }

        _pesquisa.execute();
        return _pesquisa;
    }
}
