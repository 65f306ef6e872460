using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioEspelhoDemostrativoModulo
    {
        private const string NOME_RELATORIO = "EspelhoDemostrativo";
        private readonly EspelhoDemostrativoDS DataSet;
        private readonly RelatorioEspelhoDemostrativoModel relatorioEspelho;

        public RelatorioEspelhoDemostrativoModulo(RelatorioEspelhoDemostrativoModel relatorioEspelho)
        {
            DataSet = new EspelhoDemostrativoDS();
            this.relatorioEspelho = relatorioEspelho;        }

        /// <summary>
        /// Builds the EspelhoDemostrativo report from the single model given to the constructor.
        /// That model is inserted into the typed DataSet's EspelhoDemostrativoModel table, and the
        /// report engine renders the DataSet into bytes.
        /// </summary>
        public byte[] GeraRelatorio()
        {
            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet);
        }


        private void PopulaDataSet()
        {
            // The whole model becomes the table's data source, so every report field is taken from
            // this one object.
            GerenciadorDataSet.Insere(DataSet.EspelhoDemostrativoModel, relatorioEspelho);

        }


    }
}
