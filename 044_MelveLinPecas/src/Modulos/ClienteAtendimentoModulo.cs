using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The customer of a counter service (CAC_CONTATO.CLIENTE) with its name.
    /// </summary>
    public class ClienteAtendimentoModulo : BaseModulo
    {
        public ClienteAtendimentoModulo() : this(null) { }

        public ClienteAtendimentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Code and name of the service's customer; null when the contact has no customer.
        /// </summary>
        public FatClienteModel DadosClienteContato(DadosIdentificacaoAtendimentoModel atendimento, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT FC.CLIENTE Cliente,
                                        FC.NOME Nome
                                   FROM CAC_CONTATO CC
                                  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
                                  WHERE CC.EMPRESA = :Empresa
                                    AND CC.REVENDA = :Revenda
                                    AND CC.CONTATO = :Contato";

            return DbContext.Obter<FatClienteModel>(sql, new { atendimento.Empresa, atendimento.Revenda, atendimento.Contato }, transaction);
        }

        /// <summary>
        /// The client who pays the service of the given type: the dealer's own client for internal services ('I'), else
        /// the billing client of the attendance (OFI_ATENDIMENTO.CLIENTE_FATURAMENTO); with its name.
        /// </summary>
        public FatClienteModel ObtemClienteFaturamento(DadosIdentificacaoAtendimentoModel atendimento, char tipoServicoOS, IDbTransaction transaction = null)
        {
            if (tipoServicoOS == 'I')
            {
                int? clienteRevenda = new MelveLin.Geral.Modulos.GerRevendaModulo().ObterRevendaCliente(atendimento.Empresa, atendimento.Revenda);
                if (clienteRevenda.HasValue)
                {
                    return DbContext.Obter<FatClienteModel>("SELECT CLIENTE Cliente, NOME Nome FROM FAT_CLIENTE WHERE CLIENTE = :cliente", new { cliente = clienteRevenda.Value }, transaction);
                }
            }

            const string sql = @"SELECT FC.CLIENTE Cliente,
                                        FC.NOME Nome
                                   FROM OFI_ATENDIMENTO OA
                                  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = OA.CLIENTE_FATURAMENTO)
                                  WHERE OA.EMPRESA = :Empresa
                                    AND OA.REVENDA = :Revenda
                                    AND OA.CONTATO = :Contato";

            return DbContext.Obter<FatClienteModel>(sql, new { atendimento.Empresa, atendimento.Revenda, atendimento.Contato }, transaction);
        }
    }
}
