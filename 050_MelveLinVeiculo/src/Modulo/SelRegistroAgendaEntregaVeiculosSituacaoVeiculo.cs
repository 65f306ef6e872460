using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Vehicle statuses for one company, keyed by a string code.
    /// </summary>
    public class SelRegistroAgendaEntregaVeiculosSituacaoVeiculo
    {
        public int Empresa;
        public int Revenda;
        public string Selecionados;

        /// <summary>
        /// Filters only by company; Revenda is not used in the query.
        /// </summary>
        public static SelRegistro SelRegistroSituacaoVeiculo(SelRegistroAgendaEntregaVeiculosSituacaoVeiculo pFiltro)
        {
            //montando a estrutura básica de blz
            SelRegistro sel = new SelRegistro()
            {
                fCampoChave = "Código", //campos que determinará o filtro/chave a ser utilizado
                fChaveTipoString = true,
                Colunas = new string[] { "Código", "Descrição" }, //Descrição das colunas
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText = $@"SELECT SITUACAO, DES_SITUACAO FROM VEI_SITUACAO
                      WHERE EMPRESA = {pFiltro.Empresa}",//realizando a consulta no banco de dados
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            //executando e retornando
            sel.execute();
            // Returned already executed.
            return sel;
        }
    }
}
