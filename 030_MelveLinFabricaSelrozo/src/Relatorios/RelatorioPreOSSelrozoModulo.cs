/*
 * Produces the PreOSSelrozo report as a byte array. The constructor keeps the Empresa, Revenda and
 * Contato header values and creates an empty DataSet. GeraRelatorio fills that DataSet, then hands
 * it to RelatoriosModulo.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public partial class RelatorioPreOSSelrozoModulo : BaseModulo
    {
        //DADOS
        private PreOSSelrozoDS DataSet;

        //CABEÇALHO
        private int Empresa;
        private int Revenda;
        private long Contato;

        //CONSTRUTOR
        public RelatorioPreOSSelrozoModulo(int pEmpresa, int pRevenda, long pContato)
        {
            // DataSet starts empty and is filled only when GeraRelatorio runs.
            DataSet = new PreOSSelrozoDS { };

            Empresa = pEmpresa;
            Revenda = pRevenda;
            Contato = pContato;
        }

        //GERA RELATORIO
        private const string NOME_RELATORIO = "PreOSSelrozo";
        /// <summary>
        /// PopulaDataSet must run before the hand-off, or RelatoriosModulo receives an empty
        /// DataSet.
        /// </summary>
        public byte[] GeraRelatorio()
        {
            //DADOS
            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet);
        }
    }
}
