/*
 * Supplies selection dialogs for vehicle situations of one empresa, read from VEI_SITUACAO. The
 * class carries the empresa and the inherited Selecionados, and the static builders turn them into
 * SelRegistro settings. The first builder returns an unexecuted dialog ordered by description. The
 * second adds location and a caption, orders by code, and runs execute before returning.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo
{
    public class VeiSituacao : BuscaSelRegistro
    {
        /// <summary>
        /// The empresa code is written straight into the SQL text of both builders.
        /// </summary>
        public int empresa { get; set; }
        public VeiSituacao(int empresa)
        {
            this.empresa = empresa;
        }
        /// <summary>
        /// Multiple choice is always on, whatever the caller wants. The caller must run execute
        /// itself, because this builder does not.
        /// </summary>
        public static SelRegistro SelRegistroVeiSituacao(VeiSituacao pFiltro, bool fChaveTipoString = false)
        {
            return new SelRegistro
            {
                fChaveTipoString = fChaveTipoString,
                fCampoChave = "Situação",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new[] { "Situação", "Descrição" },
                fCommandText = " select SITUACAO,               DES_SITUACAO       from VEI_SITUACAO      where EMPRESA = " + pFiltro.empresa.ToString() + "  order by DES_SITUACAO ",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
            };
        }
        /// <summary>
        /// Rows are ordered by SITUACAO code rather than by description, and LOCALIZACAO is added
        /// as a third column.
        /// </summary>
        public static SelRegistro SelRegistroVeiSituacaoLocalizacao(VeiSituacao pFiltro, bool fChaveTipoString = false)
        {
            string commandText =
                             $@" select SITUACAO,
                                    DES_SITUACAO,
                                    LOCALIZACAO
                               from VEI_SITUACAO
                              where EMPRESA = {pFiltro.empresa}
                              order by SITUACAO ";
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = fChaveTipoString,
                fCaption = "Seleção de Situação",
                fCampoChave = "Situação",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new[] { "Situação", "Descrição", "Localização" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
            };
            selRegistro.execute();
            return selRegistro;
        }
    }
}
