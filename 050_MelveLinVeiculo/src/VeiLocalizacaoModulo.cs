/*
 * Builds a selection dialog of stock locations from VEI_LOCALIZACAO, configures its columns and
 * separators, and runs it before returning. It is used as a single- or multi-choice picker with
 * preselected keys.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo
{
    public class VeiLocalizacaoModulo
    {
        /// <summary>
        /// Seleção de Localizaçao
        /// </summary>
        /// <returns>SelRegistro</returns>
        public SelRegistro SelRegistroLocalizacao(SelRegistroLocalizacaoRequest pFiltro, bool multiplaEscolha = false)
        {
            // Rows are filtered only by a non-null LOCALIZACAO. There is no empresa filter, so
            // every company's locations are listed.
            var commandText = $@"select LOCALIZACAO, DES_LOCALIZACAO
                      from VEI_LOCALIZACAO
                     where LOCALIZACAO is not null ";

            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Localização",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new[] { "Localização", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // Unlike the builders that hand back an unexecuted SelRegistro, this one calls execute
            // before returning it.
            selRegistro.execute();

            return selRegistro;
        }
    }
}
