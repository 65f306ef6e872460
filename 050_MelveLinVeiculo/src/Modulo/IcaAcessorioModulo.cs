/*
 * Lookup over accessories whose DISPONIVEL_CATALOGO is 'S', showing ID and NOME as Código and
 * Descrição. The class derives from BuscaSelRegistro, so an instance of it can act as the filter
 * that supplies Selecionados.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Linq;

namespace MelveLin.Veiculo.Modulo;

public class IcaAcessorioModulo : BuscaSelRegistro
{
    public SelRegistro SelRegistroIcaAcessorio(IcaAcessorioModulo pFiltro, int Indice = 0, bool fMultiplaEscolha = false)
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
        // Only Indice 0 assigns a query, so any other value runs execute with no fCommandText set
        // here.
        if (Indice == 0)
        {
            _pesquisa.fCommandText = "select ID, NOME from ICA_ACESSORIO where DISPONIVEL_CATALOGO = 'S'";
        }

        _pesquisa.execute();
        return _pesquisa;
    }
}
