/*
 * Builds and runs a single-choice lookup over the GER_DEPARTAMENTO rows of one company and resale.
 * It takes its filter values from an instance of this same class and returns the SelRegistro after
 * execute has run on it.
 */
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroDepartamentoFaaTransfereContatoEntreRevendas
    {
        public int EmpresaOrigem { get; set; }
        public int RevendaAplicacao { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// The filter is read only from the parameter and never from this instance's properties, so
        /// callers must fill in the object they pass.
        /// </summary>
        public SelRegistro SelRegistroDepartamentoDestino(SelRegistroDepartamentoFaaTransfereContatoEntreRevendas filtro)
        {
            SelRegistro c = new SelRegistro();
            c.fCampoChave = "Dep.";
            c.fCampoDescricao = "Nome";
            c.Colunas = new [] { "Dep.", "Nome" };
            c.fCommandText = $@"SELECT DEPARTAMENTO,
                                         NOME
                                    FROM GER_DEPARTAMENTO
                                   WHERE EMPRESA = {filtro.EmpresaOrigem}
                                     AND REVENDA = {filtro.RevendaAplicacao}
                                     AND IDENTIFICACAO = 'V'
                                order by EMPRESA, REVENDA";
            c.fSeparadorCampo = ".";
            c.fSeparadorRegistro = ",";
            c.fIndice = 0;
            c.fMultiplaEscolha = false;
            // The caller's Selecionados string is passed through unchanged.
            c.fSelecionados = filtro.Selecionados;
            SelRegistro funcao = c;
            funcao.execute();

            return funcao;
        }
    }
}
