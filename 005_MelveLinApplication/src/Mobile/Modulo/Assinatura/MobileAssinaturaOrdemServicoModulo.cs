// MobileAssinaturaOrdemServicoModulo: the customer's signatures of a service contact, kept as photo ids in
// OFI_ATENDIMENTO (ID_ASSINATURA_CLIENTE at check-in, ID_ASSINATURA_CLIENTE_ENTREGA at check-out).
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobileAssinaturaOrdemServicoModulo : BaseModulo, IMobileAssinaturaOrdemServicoModulo
    {
        public MobileAssinaturaOrdemServicoModulo() : base()
        {
        }

        public MobileAssinaturaOrdemServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Carries the signature given on the appointment (codigoAgenda) over to the contact of the request, in the
        /// check-in or check-out column as the request says. False when the appointment has no signature.
        /// </summary>
        public bool Atualizar(MobileAssinaturaOrdemServicoRequest pParametros, long? codigoAgenda = null, IDbTransaction transaction = null)
        {
            if (codigoAgenda.GetValueOrDefault(0) == 0)
                return false;

            var ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            var idAssinatura = ofiAtendimentoModulo.ObterAssinaturaCliente(pParametros.Empresa, pParametros.Revenda, null, codigoAgenda, pParametros.Checkout, transaction);
            if (!idAssinatura.HasValue)
                return false;

            ofiAtendimentoModulo.AtualizaAssinaturaCliente(pParametros.Empresa, pParametros.Revenda, pParametros.Contato, idAssinatura, pParametros.Checkout, transaction);
            return true;
        }

        /// <summary>
        /// Removes both signatures (check-in and check-out) of the service contact.
        /// </summary>
        public void Deleta(int pEmpresa, int pRevenda, long pContato)
        {
            const string sql = @"UPDATE OFI_ATENDIMENTO
                                    SET ID_ASSINATURA_CLIENTE = NULL,
                                        ID_ASSINATURA_CLIENTE_ENTREGA = NULL
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            DbContext.Execute(sql, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato });
        }
    }
}
