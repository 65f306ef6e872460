/*
 * Builds a multi-choice picker of the sellers of one company and dealership from FAT_VENDEDOR,
 * with the numeric VENDEDOR code under 'Cód.' and NOME under 'Consultor', ordered by code. It
 * calls execute() before returning.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public class SelRegistroAgendaEntregaVeiculosVendedor
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// Unlike the responsible picker, no ATIVO or ENTREGA filter applies here, so inactive
        /// sellers are listed too.
        /// </summary>
        public static SelRegistro SelRegistroVendedor(SelRegistroAgendaEntregaVeiculosVendedor pFiltro)
        {
            //montando a estrutura básica de blz
            SelRegistro sel = new SelRegistro()
            {
                fCampoChave = "Cód.",
                fChaveTipoString = false,
                fCampoDescricao = "Consultor",
                Colunas = new string[] { "Cód.", "Consultor" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $@"SELECT VENDEDOR, NOME FROM FAT_VENDEDOR 
                                          WHERE EMPRESA = {pFiltro.Empresa} 
                                            AND REVENDA = {pFiltro.Revenda} 
                                          ORDER BY VENDEDOR",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            //retornando
            sel.execute();
            return sel;
        }
    }
}
