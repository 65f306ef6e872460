/*
 * Color lookup over ICA_COR that lists ID and NOME as Código and Descrição. Fields are joined with
 * a comma and records with a semicolon, and the filter's Selecionados carry the earlier choices.
 */
using MelveLin.Utils.CNPComponentes;
namespace MelveLin.Veiculo.Modulo;

public class IcaCorModulo : BuscaSelRegistro
{
    public SelRegistro SelRegistroIcaCor(IcaCorModulo pFiltro, int Indice = 0, bool fMultiplaEscolha = false)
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
        // Only Indice 0 sets the command text. fIndice stays 0 either way.
        if (Indice == 0)
        {
            _pesquisa.fCommandText = "select ID, NOME from ICA_COR";
        }

        _pesquisa.execute();
        return _pesquisa;
    }
}
