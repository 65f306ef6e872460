using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// The customer's contact data (name, home and work e-mail, phone, mobile, extension,
        /// registration date) from FAT_CLIENTE; null when the customer does not exist.
        /// </summary>
        public FatClienteDadosContatoModel ObterDadosContatoCliente(int cliente, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT CLIENTE Cliente,
                                        NOME Nome,
                                        E_MAIL_CASA EMailCasa,
                                        E_MAIL_TRABALHO EMailTrabalho,
                                        DDD_TELEFONE DddTelefone,
                                        TELEFONE Telefone,
                                        DDD_CELULAR DddCelular,
                                        CELULAR Celular,
                                        RAMAL Ramal,
                                        DTA_CADASTRO DtaCadastro
                                   FROM FAT_CLIENTE
                                  WHERE CLIENTE = :cliente";

            return DbContext.Obter<FatClienteDadosContatoModel>(sql, new { cliente }, transaction);
        }
    }
}
