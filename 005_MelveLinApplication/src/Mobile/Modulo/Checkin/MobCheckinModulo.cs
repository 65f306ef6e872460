// MobCheckinModulo (mobile): the check-in records of the mobile app (MOB_CHECKIN) as the workshop
// reads and links them: by contact, by order, and the contact a check-in was attached to.
using MelveLin.DTO.Models.Mobile;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobCheckinModulo : BaseModulo
    {
        private const string CamposMobCheckin = @"MC.EMPRESA Empresa,
                                                 MC.REVENDA Revenda,
                                                 MC.NRO_CHECKIN NroCheckin,
                                                 MC.VEICULO Veiculo,
                                                 MC.PROPRIETARIO Proprietario,
                                                 MC.AVALIADOR Avaliador,
                                                 MC.NIVEL_COMBUSTIVEL NivelCombustivel,
                                                 MC.DTA_CHECKIN DtaCheckin,
                                                 MC.OBSERVACAO Observacao,
                                                 MC.PLACA Placa,
                                                 MC.VENDEDOR Vendedor,
                                                 MC.ID_TIPO_VEICULO IdTipoVeiculo,
                                                 MC.CONTATO Contato,
                                                 MC.NRO_OS NroOs,
                                                 MC.IMPORTADO Importado,
                                                 MC.NRO_PRISMA NroPrisma,
                                                 MC.KILOMETRAGEM Kilometragem,
                                                 MC.COR_PRISMA CorPrisma,
                                                 MC.CLIENTE Cliente,
                                                 MC.GEROU_CHECKOUT GerouCheckout,
                                                 MC.CONTATO_PROSPECT ContatoProspect";

        public MobCheckinModulo() : base()
        {
        }

        public MobCheckinModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The check-in attached to the service contact (the latest one when there are several); null when none.
        /// </summary>
        public MobCheckinModel PesquisarMobCheckinPorContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT {CamposMobCheckin}
                           FROM MOB_CHECKIN MC
                          WHERE MC.EMPRESA = :Empresa
                            AND MC.REVENDA = :Revenda
                            AND MC.CONTATO = :Contato
                          ORDER BY MC.NRO_CHECKIN DESC";

            return DbContext.Obter<MobCheckinModel>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato }, transaction);
        }

        /// <summary>
        /// The check-in by its number; null when it does not exist.
        /// </summary>
        public MobCheckinModel GetMobCheckin(int empresa, int revenda, long nroCheckin, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT {CamposMobCheckin}
                           FROM MOB_CHECKIN MC
                          WHERE MC.EMPRESA = :Empresa
                            AND MC.REVENDA = :Revenda
                            AND MC.NRO_CHECKIN = :NroCheckin";

            return DbContext.Obter<MobCheckinModel>(sql, new { Empresa = empresa, Revenda = revenda, NroCheckin = nroCheckin }, transaction);
        }

        /// <summary>
        /// Whether the check-in was already imported (IMPORTADO, 'N' when empty), its vehicle, and whether the
        /// appointment contact is still open (an OFI_ATENDIMENTO row of the contact with SITUACAO 0: 'S', else 'N').
        /// Null when the check-in does not exist.
        /// </summary>
        public RetornoVeiculoImportadoCheckinModel GetVeiculoImportadoCheckin(int empresa, int revenda, long nroCheckin, long contatoAgenda, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT COALESCE(MC.IMPORTADO, 'N') Importado,
                                        MC.VEICULO Veiculo,
                                        COALESCE((SELECT 'S'
                                                    FROM OFI_ATENDIMENTO
                                                   WHERE EMPRESA = :Empresa
                                                     AND REVENDA = :Revenda
                                                     AND CONTATO = :Contato
                                                     AND SITUACAO = 0), 'N') Aberto
                                   FROM MOB_CHECKIN MC
                                  WHERE MC.EMPRESA = :Empresa
                                    AND MC.REVENDA = :Revenda
                                    AND MC.NRO_CHECKIN = :NroCheckin";

            return DbContext.Obter<RetornoVeiculoImportadoCheckinModel>(sql, new { Empresa = empresa, Revenda = revenda, NroCheckin = nroCheckin, Contato = contatoAgenda }, transaction);
        }

        /// <summary>
        /// The number of the check-in of the contact or already tied to the order; null when there is none.
        /// </summary>
        public long? ObterNroCheckin(int empresa, int revenda, long contato, int nroOs, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT MAX(NRO_CHECKIN)
                                   FROM MOB_CHECKIN
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND (CONTATO = :Contato OR NRO_OS = :NroOs)";

            return DbContext.ObterScalar<long?>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, NroOs = nroOs }, transaction);
        }

        /// <summary>
        /// The service contact the check-in was attached to; null when the check-in has none.
        /// </summary>
        public long? ObterContato(int empresa, int revenda, long nroCheckin, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT CONTATO
                                   FROM MOB_CHECKIN
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND NRO_CHECKIN = :NroCheckin";

            return DbContext.ObterScalar<long?>(sql, new { Empresa = empresa, Revenda = revenda, NroCheckin = nroCheckin }, transaction);
        }

        /// <summary>
        /// Detaches the check-ins from the service contact; the check-ins themselves are kept.
        /// </summary>
        public void RemoveContatoMobCheckin(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            const string sql = @"UPDATE MOB_CHECKIN SET CONTATO = NULL
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato }, transaction);
        }

        /// <summary>
        /// Records the kind of periodic service (revision) chosen on the check-in.
        /// </summary>
        public void updatePeriodico(int empresa, int revenda, long nroCheckin, int periodico)
        {
            const string sql = @"UPDATE MOB_CHECKIN SET PERIODICO = :Periodico
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND NRO_CHECKIN = :NroCheckin";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, NroCheckin = nroCheckin, Periodico = periodico });
        }

        /// <summary>
        /// Records who collected the vehicle at check-out (name and document) on the order.
        /// </summary>
        public void GravaClienteRetirada(GravaClienteRetiradaModel parametros, IDbTransaction transaction = null)
        {
            new OfiOrdemServicoModulo(DbContext).AtualizaAssinaturaRetirada(parametros, transaction);
        }
    }
}
