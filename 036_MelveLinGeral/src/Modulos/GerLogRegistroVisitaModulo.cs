/*
 * Writes rows to GER_LOG_REGISTRO_VISITA that describe deletions and changes of contacts, vehicles
 * and clients. The parameter overload builds the model, picks a Portuguese description from the
 * origin, cuts it to 2000 characters and passes it to the model overload. The model overload runs
 * the insert on the caller's transaction or, without one, through the Conexao instance.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Data;

using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public class GerLogRegistroVisitaModulo : BaseModulo
    {
        /// <summary>
        /// Origin values recognised by the description switch; any other origin leaves Descricao
        /// null in the row.
        /// </summary>
        public const string CONTATO = "Contato";
        public const string FROTA = "Frota";
        public const string CLIENTE = "Cliente";

        public GerLogRegistroVisitaModulo()
            : this(null)
        {
        }

        public GerLogRegistroVisitaModulo(IMelveLinDbContext dbContext)
           : base(dbContext)
        {
        }

        public void Insere(GerLogRegistroVisitaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Insert into GER_LOG_REGISTRO_VISITA
                                (USUARIO, DTA_REGISTRO, ORIGEM, DESCRICAO, CLIENTE, NRO_CONTATO, CHASSI)
                            Values
                                (:Usuario, :DtaRegistro, :Origem, :Descricao, :Cliente, :NroContato, :Chassi)";

            // Without a transaction the insert goes through Conexao.GetInstance() instead of
            // DbContext.
            if (transaction == null)
            {
                Conexao.GetInstance().Execute(sql, registro);
                return;
            }
            
            DbContext.Execute(sql, registro, transaction);

        }

        public void Insere(int pUsuario, string pOrigem, string pNomeCliente, string pMensagem = null, int? pCliente = null,  int? pNroContato = null, string pChassi = null, IDbTransaction transaction = null)
        {
            var registro = new GerLogRegistroVisitaModel()
            {
                Usuario = pUsuario,
                DtaRegistro = DateTime.Now,
                Origem = pOrigem,
                Cliente = pCliente,
                NroContato = pNroContato,
                Chassi = pChassi
            };

            // Origem is matched exactly and case-sensitively against the three constants.
            // pNomeCliente appears in every description, while pMensagem is appended only for the
            // client and vehicle texts.
            switch (registro.Origem)
            {
                case GerLogRegistroVisitaModulo.CONTATO:
                    registro.Descricao = $"Exclusão do contato [{registro.NroContato}] do cliente [{registro.Cliente} - {pNomeCliente}].";
                    break;
                case GerLogRegistroVisitaModulo.CLIENTE:
                    registro.Descricao = $"Alteração do cliente [{registro.Cliente} - {pNomeCliente}] {pMensagem}";
                    break;
                case GerLogRegistroVisitaModulo.FROTA:
                    // A message that is null, empty or only whitespace produces a vehicle deletion
                    // text; any other message produces a change text with the message appended.
                    if (string.IsNullOrEmpty(pMensagem) || (!string.IsNullOrEmpty(pMensagem) && pMensagem.Trim() == ""))
                    {
                        registro.Descricao = $"Exclusão do veículo [{registro.Chassi}] do cliente [{pNomeCliente}] {pMensagem}";
                    }
                    else
                    {
                        registro.Descricao = $"Alteração do veículo [{registro.Chassi}] do cliente [{pNomeCliente}] {pMensagem}";
                    }
                    break;
            }

            // verifica se a string é maior q o valor do banco
            if (!string.IsNullOrEmpty(registro.Descricao) && registro.Descricao.Length > 2000)
                registro.Descricao = registro.Descricao.Substring(0, 2000);     
            // A description of 2150 characters arrives here with only its first 2000.
            Insere(registro, transaction);
        }
    }
}
