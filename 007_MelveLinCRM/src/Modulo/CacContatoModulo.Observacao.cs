using System.Data;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        /// <summary>
        /// The short named form of NovoContato: each argument goes, in order, to the parameter of the
        /// full form at the same place (cds = Situacao, cdt = Des_Contato, emp = Ativo_Passivo,
        /// fim = Origem, fop = Departamento, tpc = Tipo, stp = Sub_Tipo, usu = Usuario,
        /// ili = Encaminhado, cnp = Cliente, fcn = Forma, orm = Origem_Trafego,
        /// idVisitaPortal = ContatoOrigem, parcelas = pDataHoraContato, cmp = TipoAtendimento,
        /// pmp = TipoTrafego, codFilial = Ano_Agenda, tentativas = Mes_Agenda).
        /// </summary>
        public int NovoContato(string cds, string cdt, string emp, string fim, int fop, long tpc, long stp, int usu,
            int ili, int cnp, int fcn, int? orm, int empresa, int revenda, long idVisitaPortal, string parcelas,
            string cmp, string pmp, int codFilial, int tentativas)
        {
            return NovoContato(cds, cdt, emp, fim, fop, tpc, stp, usu, ili, cnp, fcn, orm, empresa, revenda,
                idVisitaPortal, parcelas, cmp, pmp, codFilial, tentativas, false, false, null, null, null);
        }

        /// <summary>
        /// The negotiation note of the contact (CAC_CONTATO.OBS_NEGOCIACAO), shown in the note tab of
        /// the counter attendance.
        /// </summary>
        public string GetObservacao(int empresa, int revenda, long contato)
        {
            string sql = "SELECT OBS_NEGOCIACAO FROM CAC_CONTATO WHERE EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";

            return DbContext.ObterScalar<string>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Saves the note of the note tab in CAC_CONTATO.OBS_NEGOCIACAO.
        /// </summary>
        public void PutObservacao(ObservacaoModel obs)
        {
            string sql = @"UPDATE CAC_CONTATO
                              SET OBS_NEGOCIACAO = :Observacao
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND CONTATO = :Contato";

            DbContext.Execute(sql, new { obs.Observacao, obs.Empresa, obs.Revenda, obs.Contato });
        }

        /// <summary>
        /// Sets the user the contact is forwarded to (CAC_CONTATO.USUARIO_ENCAMINHADO), read back by
        /// ObterUsuarioEncaminhadoAtendimento.
        /// </summary>
        public void AtualizaUsuarioEncaminhadoContato(int empresa, int revenda, long contato, int usuario, IDbTransaction transaction = null)
        {
            string sql = "UPDATE CAC_CONTATO SET USUARIO_ENCAMINHADO = :usuario WHERE EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";

            DbContext.Execute(sql, new { usuario, empresa, revenda, contato }, transaction);
        }
    }
}
