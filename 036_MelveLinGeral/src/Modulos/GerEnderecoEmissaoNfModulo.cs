/*
 * Manages GER_ENDERECO_EMISSAO_NF, which stores for each company, branch and contact the address
 * codes used when issuing invoices for parts, services and vehicles. Reads come back as a full
 * model, an existence check, or a single column chosen by invoice type. Writes come as a partial
 * update built from the fields that have values, a full overwrite, or an insert.
 * AtualizarEnderecoClienteEmissaoNf ties the last two together as an upsert: it checks for an
 * existing row with ObterRegistro and then calls Put or Insert.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using System.Text;

namespace MelveLin.Geral.Modulos
{
    public partial class GerEnderecoEmissaoNfModulo : BaseModulo
    {
        /// <summary>
        /// The context argument defaults to null and is handed to BaseModulo as is.
        /// </summary>
        public GerEnderecoEmissaoNfModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        /// <summary>
        /// The three arguments form the row key, and the column aliases map onto
        /// GerEnderecoEmissaoNfModel properties.
        /// </summary>
        public GerEnderecoEmissaoNfModel ObterRegistro(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            var sql = @"SELECT EMPRESA Empresa, 
                                 REVENDA Revenda, 
                                 CONTATO Contato, 
                                 CLIENTE Cliente, 
                                 CLIENTE_SERVICO ClienteServico, 
                                 END_NF_PECA EndNFPeca, 
                                 END_NF_SERVICO EndNFServico, 
                                 END_NF_VEICULO EndNFVeiculo
                            FROM GER_ENDERECO_EMISSAO_NF
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO = :contato";

            return DbContext.Obter<GerEnderecoEmissaoNfModel>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Whether the contact already has an invoice-address row in the company and branch.
        /// </summary>
        public bool ExisteRegistro(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Delegates to the BaseModulo overload, passing the table name, the key condition and
            // the bound values.
            return ExisteRegistro("GER_ENDERECO_EMISSAO_NF", "EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato", new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// tipo picks which address column is read. For example, "SERVICO" reads END_NF_SERVICO,
        /// and the default "PECA" reads END_NF_PECA. The match is exact and case-sensitive.
        /// </summary>
        public int ObterEnderecoEmissaoNf(int empresa, int revenda, long contato, string tipo = "PECA")
        {
            string sConsulta = string.Empty;
            if (tipo == "PECA") sConsulta = "END_NF_PECA";
            if (tipo == "SERVICO") sConsulta = "END_NF_SERVICO";
            if (tipo == "VEICULO") sConsulta = "END_NF_VEICULO";

            var query = $@"Select {sConsulta}
                           from GER_ENDERECO_EMISSAO_NF
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";

            return DbContext.ObterScalar<int>(query, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Only nullable fields that have a value are written, so null fields keep their stored
        /// value rather than being cleared.
        /// </summary>
        public void AtualizarRegistro(GerEnderecoEmissaoNfModel model, IDbTransaction transaction = null)
        {
            StringBuilder sqlUpdate = new StringBuilder("UPDATE GER_ENDERECO_EMISSAO_NF SET ");

            if (model.Cliente.HasValue)
                sqlUpdate.Append("CLIENTE = :Cliente, ");

            if (model.ClienteServico.HasValue)
                sqlUpdate.Append("CLIENTE_SERVICO = :ClienteServico, ");

            if (model.EndNFPeca.HasValue)
                sqlUpdate.Append("END_NF_PECA = :EndNFPeca, ");

            if (model.EndNFServico.HasValue)
                sqlUpdate.Append("END_NF_SERVICO = :EndNFServico, ");

            if (model.EndNFVeiculo.HasValue)
                sqlUpdate.Append("END_NF_VEICULO = :EndNFVeiculo, ");

            // Each appended assignment ends in ", ", and this strips the last two characters. With
            // Cliente and EndNFPeca set, the result is "SET CLIENTE = :Cliente, END_NF_PECA =
            // :EndNFPeca".
            sqlUpdate.Remove(sqlUpdate.Length - 2, 2);

            sqlUpdate.Append(" WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato");

            // The whole model is the parameter object, so the key values Empresa, Revenda and
            // Contato come from the same instance as the new values.
            DbContext.Execute(sqlUpdate.ToString(), model, transaction);
        }

        public void AtualizarEnderecoClienteEmissaoNf(GerEnderecoEmissaoNfModel request)
        {
            // The request is rejected only when both the parts and the service address codes are
            // null. Either one alone is enough to continue.
            if (request.EndNFPeca == null)
            {
                if (request.EndNFServico == null)
                {
                    throw new BeltaroException(string.Format("Informação obrigatória não enviada: [{0}].", "Código do endereco"));
                }
            }

            // ObterRegistro and the following write run without a transaction, as separate calls.
            if (ObterRegistro(request.Empresa, request.Revenda, request.Contato) != null)
                Put(request);
            else
                Insert(request);
        }

        /// <summary>
        /// Overwrites the client and the parts and service address columns with the given values,
        /// nulls included. END_NF_VEICULO is not in the SET list, so its stored value is kept.
        /// </summary>
        public void Put(GerEnderecoEmissaoNfModel registro)
        {
            var sql = @"Update GER_ENDERECO_EMISSAO_NF
                        set CLIENTE         = :Cliente,
                            CLIENTE_SERVICO = :ClienteServico,
                            END_NF_PECA     = :EndNFPeca,
                            END_NF_SERVICO  = :EndNFServico
                        where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and CONTATO = :Contato";

            DbContext.Execute(sql, new
            {
                registro.Empresa,
                registro.Revenda,
                registro.Contato,
                registro.Cliente,
                registro.ClienteServico,
                registro.EndNFPeca,
                registro.EndNFServico
            });
        }
        /// <summary>
        /// Writes all eight columns from the model, so a null nullable field is stored as null.
        /// </summary>
        public void Insert(GerEnderecoEmissaoNfModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO GER_ENDERECO_EMISSAO_NF
                                (EMPRESA, REVENDA, CONTATO, CLIENTE, CLIENTE_SERVICO, END_NF_PECA, END_NF_SERVICO, END_NF_VEICULO)
                                VALUES(:Empresa, :Revenda, :Contato, :Cliente, :ClienteServico, :EndNFPeca, :EndNFServico, :EndNFVeiculo)";

            DbContext.Execute(sql, registro, transaction);
        }
    }
}
