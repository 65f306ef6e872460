/*
 * Tracks account-opening requests made through the open-banking proxy in
 * FIN_CONTA_STONE_SOLICITADA. A new request is created remotely first, and the SIGN_UP_ID it
 * returns becomes the key of the local row. Listing requests first calls AtualizaStatus, which
 * asks StoneOpenBankingModulo for the current status of every request not yet FINISHED or FAILED
 * and writes that status back, and only then runs the filtered query. SelRegistroStatus offers the
 * lowercase status codes used by that filter.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Financeiro.Modulos
{
    public class FinContaStoneSolicitadaModulo : BaseModulo
    {
        /// <summary>
        /// WHERE 1 = 1 lets each optional filter be appended as its own AND clause. Filter fields
        /// that are null or empty add nothing, and the Filtro object itself supplies the parameter
        /// values.
        /// </summary>
        public List<FinContaStoneSolicitadaModel> GetSolicitacoes(FinContaStoneSolicitadaFiltro Filtro)
        {
            String sql = @"SELECT SIGN_UP_ID AS SignUpId, 
                            USR_DOCUMENT AS Documento, 
                            USR_FULLNAME AS Nome, 
                            USR_EMAIL AS Email, 
                            ORG_DOCUMENT AS Cnpj, 
                            ORG_FULLNAME AS NomeOrganizacao,
                            ORG_EMAIL AS EmailOrganizacao, 
                            LOWER (STATUS_SOLICITACAO) AS Status
                          FROM FIN_CONTA_STONE_SOLICITADA
                          WHERE 1 = 1 ";
            if (!String.IsNullOrEmpty(Filtro.Email))
            {
                sql += @"AND USR_EMAIL = :Email ";
            }
            if (!String.IsNullOrEmpty(Filtro.EmailOrganizacao))
            {
                sql += @"AND ORG_EMAIL = :EmailOrganizacao ";
            }
            if (!String.IsNullOrEmpty(Filtro.Cpf))
            {
                sql += @"AND USR_DOCUMENT = :Cpf ";
            }
            if (!String.IsNullOrEmpty(Filtro.Cnpj))
            {
                sql += @"AND ORG_DOCUMENT = :Cnpj ";
            }

            // A null status list and an empty list both skip the filter; an empty IN list would be
            // invalid SQL. The Status filter compares against the lowered value, matching the
            // codes offered by SelRegistroStatus.
            if(Filtro.Status?.Count > 0)
            {
                sql += @"AND LOWER (STATUS_SOLICITACAO) in :Status";
            }

            // The refresh runs before the query on every call, so the list reflects the remote
            // statuses, at the cost of one remote lookup per pending request.
            AtualizaStatus();

            return DbContext.ObterLista<FinContaStoneSolicitadaModel>(sql, Filtro);
        }

        /// <summary>
        /// Refreshes only rows whose stored status is not exactly 'FINISHED' or 'FAILED'. The
        /// status returned remotely is stored exactly as received.
        /// </summary>
        public void AtualizaStatus()
        {
            String sql = @"SELECT SIGN_UP_ID
                          FROM FIN_CONTA_STONE_SOLICITADA
                          WHERE STATUS_SOLICITACAO NOT IN ('FINISHED', 'FAILED') ";
            List<String> signUpID = DbContext.ObterLista<String>(sql);
            StoneOpenBankingModulo stoneModulo = new StoneOpenBankingModulo();
            foreach (String id in signUpID)
            {
                // Each id is handled in its own try block: if the lookup or the update throws,
                // that row keeps its old status and the loop moves on to the next id.
                try
                {
                    String status = (string)stoneModulo.ConsultarDadosPedidoPagamento(id).Status;
                    var atualizaSql = @$"UPDATE FIN_CONTA_STONE_SOLICITADA 
                            SET STATUS_SOLICITACAO = :atualiza
                            WHERE SIGN_UP_ID = :signUpId";
                    DbContext.Execute(atualizaSql, new { atualiza = status, signUpId = id });
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// The account is created remotely before anything is stored, so if CriacaoConta throws, no
        /// row is inserted. Each call sends a new GUID as the idempotency key, and the app
        /// credentials come from GetProxySandbox().
        /// </summary>
        public int InsereContaSolicitada(FinContaStoneSolicitadaModel Conta)
        {
            ProxyOpenBankingModulo modulo = new ProxyOpenBankingModulo();
            var model = new CriacaoContaProxyOpenBankingModel
            {
                IdempotencyKey = Guid.NewGuid().ToString(),
                App = new AutorizacaoProxyOpenBankingModel(modulo.GetProxySandbox()),
                User = new UserModel
                {
                    Document = Conta.Documento,
                    Email = Conta.Email,
                    FullName = Conta.Nome
                },
                Organization = new OrganizationModel
                {
                    Document = Conta.Cnpj,
                    Email = Conta.EmailOrganizacao,
                    FullName = Conta.NomeOrganizacao
                }
            };

            // The id returned by the proxy is written onto Conta so the INSERT below binds it as
            // :SignUpId. Status is taken from Conta as the caller set it.
            Conta.SignUpId = modulo.CriacaoConta(model);

            string sql = @"INSERT INTO FIN_CONTA_STONE_SOLICITADA
                            (SIGN_UP_ID, USR_DOCUMENT, USR_FULLNAME, USR_EMAIL, ORG_DOCUMENT, ORG_FULLNAME, ORG_EMAIL, STATUS_SOLICITACAO)
                           VALUES
                            (:SignUpId, :Documento, :Nome, :Email, :Cnpj, :NomeOrganizacao, :EmailOrganizacao, :Status)";

            return DbContext.Execute(sql, Conta);
        }

        /// <summary>
        /// Deletes only the local row; no remote call is made.
        /// </summary>
        public int RemoveConta(String SignUpId)
        {
            string sql = @"DELETE FROM FIN_CONTA_STONE_SOLICITADA WHERE SIGN_UP_ID = :SignUpId";

            return DbContext.Execute(sql, new { SignUpId });
        }

        /// <summary>
        /// The SignUpId argument selects the row, and Conta's own SignUpId is not used, so the key
        /// cannot change.
        /// </summary>
        public int AtualizaConta(String SignUpId, FinContaStoneSolicitadaModel Conta)
        {
            string sql = @"UPDATE FIN_CONTA_STONE_SOLICITADA
          SET USR_DOCUMENT = :Documento,
            USR_FULLNAME = :Nome,
            USR_EMAIL = :Email,
            ORG_DOCUMENT = :Cnpj,
            ORG_FULLNAME = :NomeOrganizacao,
            ORG_EMAIL = :EmailOrganizacao,
            STATUS_SOLICITACAO = :Status
        WHERE SIGN_UP_ID = :SignUpId";

            return DbContext.Execute(sql, new { Conta.Documento, Conta.Nome, Conta.Email, Conta.Cnpj, Conta.NomeOrganizacao, Conta.EmailOrganizacao, Conta.Status, SignUpId });
        }

        /// <summary>
        /// Multiple choice is enabled so several codes can be picked, which matches the IN list
        /// that the Status filter in GetSolicitacoes builds.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel> SelRegistroStatus()
        {
            SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel> o = new SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel>();
            o.fChaveTipoString = true;
            o.fCampoChave = "Código";
            o.fCampoDescricao = "Descrição";
            o.fSeparadorCampo = ".";
            o.fSeparadorRegistro = ",";
            o.Colunas = new string[] { "Código", "Descrição" };
            o.fIndice = 1;
            o.fMultiplaEscolha = true;

            var registros = new List<SelRegistroListaFixaStringCodigoModel>() {
                new SelRegistroListaFixaStringCodigoModel(){codigo = "created", descricao = "Solicitação criada"},
                new SelRegistroListaFixaStringCodigoModel(){codigo = "kyc_analysis", descricao = "Solicitação em análise"},
                new SelRegistroListaFixaStringCodigoModel(){codigo = "failed", descricao = "Solicitação com falha"},
                new SelRegistroListaFixaStringCodigoModel(){codigo = "finished", descricao = "Solicitação finalizada"}
            };

            return o.SelRegistroDadosMocados(registros, new List<string> { "codigo", "descricao" }, o);
        }
    }
}
