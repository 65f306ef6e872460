/*
 * Pairs a device with a pending GER_DISPOSITIVO_PESQUISA entry by means of a temporary PIN, using
 * the shared Conexao instance instead of a DbContext. The steps run in a fixed order. First a
 * device id that is already paired is rejected. Next, expired pending entries are purged. Finally
 * the PIN is looked up and, if it is found, the device id is bound to that entry and its PIN and
 * expiry are cleared. Each outcome is reported through the Sucesso and Mensagem fields of the
 * returned model.
 */
namespace MelveLin.Geral.Modulos
{
    using MelveLin.DTO.Models.Geral;
    using MelveLin.Utils;
    using MelveLin.Utils.CNPComponentes;
    using System.Data;

    public class GerParearDispositivoModulo
    {
        public GerParearDispositivoModel GetParearDispositivo(string Dispositivo, int Pin)
        {
            GerParearDispositivoModel Retorno = new GerParearDispositivoModel();
            // Single quotes are doubled because the id is placed inside SQL string literals; a
            // null Dispositivo stays null.
            string dispositivoSql = Dispositivo?.Replace("'", "''");
            string sSql = $"SELECT DISPOSITIVO\n" +
                          $"                           FROM GER_DISPOSITIVO_PESQUISA\n" +
                          $"                            WHERE ID_DISPOSITIVO = '{dispositivoSql}'";
            DataSet dados = Conexao.GetInstance().GetData(sSql);
            if (dados != null && dados.Tables.Count > 0 && dados.Tables[0].Rows.Count > 0)
            {
                Retorno.Dispostivo = dados.Tables[0].Rows[0]["DISPOSITIVO"].ToString();
                Retorno.Mensagem = $"Dispositivo já cadastrado.";
                Retorno.Sucesso = false;
                return Retorno;
            }
            // Expired rows are deleted before the PIN lookup, so a PIN whose DTA_VALIDADE has
            // passed can no longer pair. Rows with a null validity are kept, and paired rows have
            // a null validity.
            sSql = $"delete from GER_DISPOSITIVO_PESQUISA \n" +
                    $"                       where DTA_VALIDADE is not null\n" +
                    $"                       and DTA_VALIDADE <=  {CNPUtils.DataHoraPSql(DateTime.Now, Conexao.BancoDados())}";
            Conexao.GetInstance().ManipulasiData(sSql);
            sSql = $"SELECT DISPOSITIVO \n" +
                   $"                       FROM GER_DISPOSITIVO_PESQUISA \n" +
                   $"                      WHERE PIN_TEMP = {Pin}";
            dados = Conexao.GetInstance().GetData(sSql);
            if (dados != null && dados.Tables.Count > 0 && dados.Tables[0].Rows.Count > 0)
            {
                // Only the first matching row is used. Clearing PIN_TEMP and DTA_VALIDADE consumes
                // the PIN and keeps the paired row out of later expiry purges.
                sSql = $"UPDATE GER_DISPOSITIVO_PESQUISA \n" +
                       $"                               SET ID_DISPOSITIVO = '{dispositivoSql}' \n" +
                       $"                                  ,PIN_TEMP = null \n" +
                       $"                                  ,DTA_VALIDADE = null\n" +
                       $"                             WHERE DISPOSITIVO = '{dados.Tables[0].Rows[0]["DISPOSITIVO"].ToString().Replace("'", "''")}'";
                Conexao.GetInstance().ManipulasiData(sSql);
                Retorno.Sucesso = true;
                Retorno.Mensagem = "Dispositivo pareado com sucesso!";
                Retorno.Dispostivo = dados.Tables[0].Rows[0]["DISPOSITIVO"].ToString();
                return Retorno;
            }
            Retorno.Mensagem = $"O PIN informado não é válido.";
            Retorno.Sucesso = false;
            return Retorno;
        }
    }
}
