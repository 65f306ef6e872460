/*
 * Builds a multi-choice picker of the departments of one company and dealership whose
 * IDENTIFICACAO is 'V', listing DEPARTAMENTO and NOME sorted by code. It calls execute() before
 * returning.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;

namespace MelveLin.Veiculo.Modulo
{
    public class SelRegistroAgendaEntregaVeiculosDepartamento
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// Empresa and Revenda are integers written into the SQL text, so 1 and 2 produce WHERE
        /// EMPRESA = 1 AND REVENDA = 2. The Cód. key is numeric, since fChaveTipoString is false.
        /// </summary>
        public static SelRegistro SelRegistroDepartamento(SelRegistroAgendaEntregaVeiculosDepartamento pFiltro)
        {
            //montando a estrutura básica de blz
            SelRegistro sel = new SelRegistro()
            {
                fCampoChave = "Cód.",
                fChaveTipoString = false,
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Cód.", "Descrição" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText = $@"SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO 
                    WHERE EMPRESA = {pFiltro.Empresa} 
                      AND REVENDA = {pFiltro.Revenda}
                      AND IDENTIFICACAO = 'V' ORDER BY DEPARTAMENTO",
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
