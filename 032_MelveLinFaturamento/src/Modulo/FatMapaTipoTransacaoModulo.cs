/*
 * Reports whether FAT_MAPA_TIPO_TRANSACAO holds a mapping with the given destination transaction
 * type for a company and revenda.
 */
using MelveLin.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    public class FatMapaTipoTransacaoModulo : BaseModulo
    {
        public bool ExisteMapaTipoTransacao(int empresa, int revenda, string tipoTransacaoDestino)
        {
            var sql = @"SELECT EMPRESA FROM FAT_MAPA_TIPO_TRANSACAO 
                                            WHERE EMPRESA = :empresa
                                              AND REVENDA = :revenda
                                              AND TIPO_TRANSACAO_DESTINO = :tipoTransacaoDestino ";

            // A null scalar becomes 0 and gives false. The result is also false if the matched
            // EMPRESA is 0 or less.
            return DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, tipoTransacaoDestino }).GetValueOrDefault() > 0;
        }
    }
}
