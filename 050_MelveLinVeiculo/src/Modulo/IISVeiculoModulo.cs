/*
 * Builds and runs a selection lookup over IIS_VEICULO that returns vehicle code, description,
 * brand, model and version, ordered by description. The caller's Selecionados are passed in as the
 * current choices, and the lookup is executed before it is returned.
 */
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Veiculo.Modulo;

public class IISVeiculoModulo : BaseModulo
{
    public SelRegistro SelRegistroIISVeiculo(BuscaSelRegistro pFiltro, bool multiplaEscolha = false)
    {
        #region Comando
        var command = @" SELECT COD_VEICULO Veiculo
	                        ,DES_VEICULO Descricao
	                        ,MARCA Marca
	                        ,MODELO Modelo
	                        ,VERSAO Versao
                        FROM IIS_VEICULO
                        ORDER BY DES_VEICULO";
        #endregion

        var pesquisa = new SelRegistro
        {
            fChaveTipoString = false,
            fSeparadorCampo = ".",
            fSeparadorRegistro = ",",
            fMultiplaEscolha = multiplaEscolha,
            fCampoChave = "Veículo;Marca;Modelo;Versão;Descrição",
            fCampoDescricao = "Descrição",
            Colunas = new string[] { "Veículo", "Descrição", "Marca", "Modelo", "Versão" },
            fCommandText = command,
            fSelecionados = pFiltro.Selecionados
        };

        pesquisa.execute();
        return pesquisa;
    }
}
