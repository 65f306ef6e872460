/*
 * Stores and reads the access and refresh tokens of an external financing integration in
 * VEI_CREDERE, and reports their state as a fixed four-row list for a configuration screen. It
 * also builds the authorization and simulation URLs, formats a contact's CPF or CNPJ, and
 * maintains the VEI_BANCOS_CREDERE bank mapping table. Every query runs through the inherited
 * DbContext, with SQL text built per call and the dialect chosen from BancoDeDados. Token and
 * status reads depend on rows written by PostIntegracaoCredere or PutIntegracaoCredere. Proposal
 * lookups fall back to the contact's highest VEI_FORMACAO sequence when no proposal and
 * negotiation pair is given.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.GM;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Classe Modulo de Integração Credere com o DMS
    /// </summary>
    public class IntegracaoCredereModulo : BaseModulo
    {

        /// <summary>
        /// Authorization address prefix that GetUrlIntegracao concatenates with the redirect
        /// address, so the text must keep ending with the redirect_uri parameter and no value.
        /// </summary>
        const string linkCredere = "https://app.meucredere.com.br/api/v1/authorize?client_id=CREDERE_CLIENT_ID&scope=simulator proposals&response_type=code&redirect_uri=";

        /// <summary>
        /// Retorna o banco de dados da empresa
        /// </summary>
        public string BancoDeDados => this.DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

        /// <summary>
        /// Pega o Token que é armazenado no banco de dados com base na validade e ordenando pela pk
        /// </summary>
        /// <returns></returns>
        public string GetTokenCredere(bool exception = true)
        {
            // Only one row is wanted: SQL Server limits it with "top 1" in the select list, Oracle
            // with "ROWNUM = 1" in the where clause, and the other branch inserts an empty string.
            var sql = $@" SELECT {(this.BancoDeDados == "ORACLE" ? "" : "top 1")} TOKEN FROM VEI_CREDERE
                                WHERE VALIDADE_TOKEN >=  {CNPUtils.DataPSql(DateTime.Now, this.BancoDeDados)}
                                {(this.BancoDeDados == "ORACLE" ? " and ROWNUM = 1 " : "")}
                                ORDER BY ID ";
            var result = DbContext.ObterScalar<string?>(sql);

            if (result != null) 
            { 
                return result;
            }

            // Reached when no stored row has a validity at or after the current time, including
            // when the table is empty.
            if (exception)
            {
                throw new BeltaroException(message: "Token não localizado", statusCode: 412);
            }

            return null; 

        }

        /// <summary>
        /// Verifica se a integração do Credere está ativa
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        public bool IntegracaoCredereAtiva(int empresa)
        {
            var credereAtiva = ChaveMelveLinModulo.ProdutoLiberado(empresa, "CRE");
            return credereAtiva;
        }

        /// <summary>
        /// Verifica se na tela de Integração a opção de autenticação do Credere é validada como autenticada e se o Token não está expirado
        /// </summary>
        /// <returns></returns>
        public bool IntegracaoCredereAutenticada()
        {
            try
            {
                // Only the first row is inspected, so this depends on GetIntegracaoCredere keeping
                // the status row at index 0; any exception from the lookup is swallowed and
                // reported as not authenticated.
                var result = GetIntegracaoCredere();
                if (result.Count > 0)
                {
                    return result[0].Status == "Autenticado";
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Retorna uma lista sobre a integração Credere no dms
        /// </summary>
        /// <returns></returns>
        public List<RetornoIntegracaoMoldel> GetIntegracaoCredere()
        {
            IntegracaoCredereModel model = new();
            var getIntegracao = GetIntegracoesCredere();
            if (getIntegracao is not null && getIntegracao.Count > 0)
            {
                // GetIntegracoesCredere orders by VALIDADE_TOKEN descending, so the first element
                // is the row that expires last.
                model = getIntegracao.FirstOrDefault();
            }
            else
                model = null;

            List<RetornoIntegracaoMoldel> retorno = new();
            if (model is not null)
            {
                RetornoIntegracaoMoldel autenticado = new()
                {
                    Configuracao = "Status Autenticação",
                    Status = "Autenticado",
                    Icon = "S"
                };

                // A token whose validity is already past, for example one that expired yesterday,
                // is shown as "Expirado" with icon "N", and IntegracaoCredereAutenticada then
                // returns false.
                if (model.ValidadeToken < DateTime.Now)
                {
                    autenticado.Icon = "N";
                    autenticado.Status = "Expirado";
                }
                retorno.Add(autenticado);
                RetornoIntegracaoMoldel token = new()
                {
                    Configuracao = "Token",
                    Status = model.Token,
                    Icon = ""
                };
                retorno.Add(token);
                RetornoIntegracaoMoldel refreshToken = new()
                {
                    Configuracao = "Refresh Token",
                    Status = model.RefreshToken,
                    Icon = ""
                };
                retorno.Add(refreshToken);

                RetornoIntegracaoMoldel validadeToken = new()
                {
                    Configuracao = "Validade Token",
                    Status = $"{model.ValidadeToken:dd/MM/yyyy}",
                    Icon = ""
                };
                retorno.Add(validadeToken);
            }
            else
            {
                RetornoIntegracaoMoldel naoAutenticado = new()
                {
                    Configuracao = "Status Autenticação",
                    Status = "Não Autenticado",
                    Icon = "N"
                };
                retorno.Add(naoAutenticado);
                RetornoIntegracaoMoldel token = new()
                {
                    Configuracao = "Token",
                    Status = "",
                    Icon = ""
                };
                retorno.Add(token);
                RetornoIntegracaoMoldel refreshToken = new()
                {
                    Configuracao = "Refresh Token",
                    Status = "",
                    Icon = ""
                };
                retorno.Add(refreshToken);

                RetornoIntegracaoMoldel validadeToken = new()
                {
                    Configuracao = "Validade Token",
                    Status = "",
                    Icon = ""
                };
                retorno.Add(validadeToken);
            }
            return retorno;
        }

        /// <summary>
        /// Pega o Id do Credere para uma negociação ou uma formação
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="proposta"></param>
        /// <param name="negociacao"></param>
        /// <returns></returns>
        public string GetUuidProposta(int empresa, int revenda, long contato, int proposta, int negociacao)
        {
            if (proposta > 0 && negociacao > 0)
            {
                var sql = $@"SELECT ID_CREDERE from VEI_NEGOCIACAO 
                                     where EMPRESA = {empresa}  and REVENDA = {revenda} 
                                     and PROPOSTA = {proposta}  and NEGOCIACAO = {negociacao}";
                var record = DbContext.ObterScalar<string>(sql);

                // A row that exists but holds an empty id also falls through to the final empty
                // string.
                if (record != null && record != "")
                {
                    return record;

                }
            }
            else
            {
                var sql = $@"select MAX(sequencia) from VEI_FORMACAO where EMPRESA = {empresa}
                                    and REVENDA = {revenda} and CONTATO = {contato}";
                // The nullable type lets "no formation for this contact" come back as null instead
                // of zero.
                var maxSeq = DbContext.ObterScalar<int?>(sql);

                if (maxSeq != null)
                {
                    var idSql = $@"SELECT ID_CREDERE from VEI_FORMACAO where EMPRESA = :empresa
                                    and REVENDA = :revenda and SEQUENCIA = {maxSeq} ";
                    var Id = DbContext.ObterScalar<string>(idSql, new { empresa, revenda });


                    return Id;
                }

            }
            return "";
        }

        /// <summary>
        /// Traz do cliente o seu CPF ou CNPJ formatado
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public string GetCPFFormat(int empresa, int revenda, long contato)
        {
            // FISJUR selects the source: 'J' reads the company CGC, any other value reads the
            // person's CPF cast to text.
            var sql = $@"select case A.FISJUR
                                      when 'J' then JUR.CGC
                                        else cast(FIS.CPF as varchar(11))
                                     end CpfCnpj
                               from CAC_CONTATO C
                               join FAT_CLIENTE A ON(A.cliente = C.cliente)
                               left join FAT_PESSOA_FISICA FIS on(A.CLIENTE = FIS.CLIENTE)
                               left join FAT_PESSOA_JURIDICA JUR on(A.CLIENTE = JUR.CLIENTE)
                               where C.EMPRESA = {empresa}
                                 and C.REVENDA = {revenda}
                                 and C.CONTATO = {contato}";

            var CPF = DbContext.ObterScalar<string>(sql);
            if (CPF == null || CPF == "")
            {
                throw new BeltaroException(message: $"Contato não localizado", statusCode: 400);
            }

            if (CPF.Length > 11)
            {
                // Left padding restores leading zeros lost in storage, e.g. "1234567000190"
                // becomes "01234567000190" and is returned as "01.234.567/0001-90".
                CPF = CPF.PadLeft(14, '0');
                return CPF.Substring(0, 2) + '.' + CPF.Substring(2, 3) + '.' + CPF.Substring(5, 3) + '/' + CPF.Substring(8, 4) + '-' + CPF.Substring(12, 2);
            }
            else
            {
                // For example "1234567890" is padded to "01234567890" and returned as
                // "012.345.678-90".
                CPF = CPF.PadLeft(11, '0');
                return CPF.Substring(0, 3) + '.' + CPF.Substring(3, 3) + '.' + CPF.Substring(6, 3) + '-' + CPF.Substring(9, 2);
            }
        }


        /// <summary>
        /// Traz do dms as integrações do Credere
        /// </summary>
        /// <returns></returns>
        public List<IntegracaoCredereModel> GetIntegracoesCredere()
        {
            // Newest expiry first; GetIntegracaoCredere relies on this order to pick its row.
            var sql = GetSelectString() + " ORDER BY VALIDADE_TOKEN DESC ";
            return DbContext.ObterLista<IntegracaoCredereModel>(sql, null, null, true);
        }

        /// <summary>
        /// Select com todas as colunas para realizar a consulta
        /// </summary>
        /// <returns></returns>
        private static string GetSelectString()
        {
            return @"select 
                        ID as Id,
                        USUARIO_CREDERE as UsuarioCredere,
                        TOKEN as Token,
                        REFRESH_TOKEN as RefreshToken,
                        VALIDADE_TOKEN as ValidadeToken
                     from VEI_CREDERE ";
        }

        /// <summary>
        /// Insere as integrações do Credere no dms
        /// </summary>
        /// <param name="model"></param>
        public void PostIntegracaoCredere(PostIntegracaoCredereModel model)
        {
            var sql = @"insert into VEI_CREDERE 
                                ( ID , USUARIO_CREDERE, TOKEN, REFRESH_TOKEN , VALIDADE_TOKEN )
                            values
                                (coalesce((Select max(ID)+1 from VEI_CREDERE), 1), :UsuarioCredere, :Token, :RefreshToken, :ValidadeToken)";

            DbContext.Execute(sql, model, null, true, false);
        }

        /// <summary>
        /// Altera as integrações do Credere do dms
        /// </summary>
        /// <param name="model"></param>
        public void PutIntegracaoCredere(IntegracaoCredereModel model)
        {
            // Checks the row exists first so a missing id raises an error instead of updating
            // nothing.
            if (!VerificaBanco(model.Id))
            {
                throw new BeltaroException(message: $"Id não encontrado");
            }
            var sql = @"update VEI_CREDERE set
                                 USUARIO_CREDERE = :UsuarioCredere,
                                 TOKEN = :Token,
                                 REFRESH_TOKEN = :RefreshToken,
                                 VALIDADE_TOKEN = :ValidadeToken
                            where
                                 ID = :Id ";

            DbContext.Execute(sql, model, null, true, false);
        }

        /// <summary>
        /// Remove a integração com o Credere do dms
        /// </summary>
        /// <param name="id"></param>
        public void DeleteIntegracaoCredere(int id)
        {
            // Same existence check as the update, so a missing id raises an error instead of
            // deleting nothing.
            if (!VerificaBanco(id))
            {
                throw new BeltaroException(message: $"Id não encontrado");
            }
            var sql = $@"delete from VEI_CREDERE 
                              where ID = {id}";

            DbContext.Execute(sql, null, null, true, false);
        }

        /// <summary>
        /// Verifica no banco a existencia da integração a partir do id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool VerificaBanco(int id)
        {
            var sql = GetSelectString() + $" where ID = {id}";
            var integracao = DbContext.Obter<IntegracaoCredereModel>(sql);

            if (integracao is null)
            {
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Pega a url de autorização do Credere, com o retorno para a api do dms
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        public string GetUrlIntegracao(int usuario, int empresa, int revenda)
        {
            // UrlMelvelin and Cnpj are selected as empty placeholders only so the model is created
            // with those fields; both are filled in below.
            string sql = $"SELECT LOGIN as Login, SENHA as Senha, '' as UrlMelvelin, '' as Cnpj from GER_USUARIO where USUARIO = {usuario} ";
            var retorno = this.DbContext.Obter<JsonAutorizacaoModel>(sql);

            string sqlCnpj = $@"Select CNPJ from GER_REVENDA where EMPRESA = {empresa} and REVENDA = {revenda}";

            retorno.Cnpj = DbContext.ObterScalar<string>(sqlCnpj);
            retorno.UrlMelvelin = ContextRequest.GetServerPath();

            var stringRetorno = JsonConvert.SerializeObject(retorno).Base64Encode();
            string redirect_URI = "https://auto-integracao.example/auto-bus-credere/&state=" + stringRetorno;

            return linkCredere + redirect_URI;
        }

        /// <summary>
        /// Vai pegar a url que será enviado o usuario a simulação a partir do link da credere
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="idProposta"></param>
        /// <param name="idNegociacao"></param>
        /// <returns></returns>
        public string GetUrlSimulacao(int empresa, int revenda, long contato,int idProposta, int idNegociacao)
        {
            var sqlLoja = $@"SELECT Loja_Credere from VEI_REVENDA_CREDERE where EMPRESA = {empresa} and REVENDA = {revenda}";
            var loja = this.DbContext.ObterScalar<int>(sqlLoja);

            if (loja == null || loja == 0)
                throw new BeltaroException($"Loja não vinculada com CREDERE", statusCode: 400);

            // Stays empty when neither a proposal/negotiation pair nor any formation sequence
            // exists, which leads to the final 412 exception.
            var sql = "";

            if (idProposta > 0 && idNegociacao > 0)
            {
                sql = $@"SELECT ID_CREDERE as IdCredere, ID_PROPOSTA_CREDERE as IdPropostaCredere
                                     from VEI_NEGOCIACAO 
                                     where EMPRESA = {empresa}  and REVENDA = {revenda} 
                                     and PROPOSTA = {idProposta}  and NEGOCIACAO = {idNegociacao} ";
            }
            else
            {
                var sqlMax = $@"select MAX(sequencia) from VEI_FORMACAO where EMPRESA = {empresa}
                               and REVENDA = {revenda} and CONTATO = {contato}";
                var maxSeq = this.DbContext.ObterScalar<int?>(sqlMax);

                if (maxSeq != null)
                {
                    sql = $@"SELECT ID_CREDERE as IdCredere, ID_PROPOSTA_CREDERE as IdPropostaCredere
                                  from VEI_FORMACAO where EMPRESA = :empresa and REVENDA = :revenda and SEQUENCIA = {maxSeq} ";

                    // When the latest formation already belongs to a proposal, the query built
                    // just above is replaced by one over that proposal's negotiations.
                    var sqlNegociacao = $"select proposta from VEI_FORMACAO where EMPRESA = :empresa and REVENDA = :revenda and SEQUENCIA = {maxSeq}";
                    var negociacao = DbContext.ObterScalar<int?>(sqlNegociacao, new { empresa, revenda });

                    if(negociacao != null)
                    {
                        // Only negotiations with a non-empty id are considered, newest negotiation
                        // first, so the first row returned carries the most recent id.
                        sql = $@"SELECT ID_CREDERE as IdCredere, ID_PROPOSTA_CREDERE as IdPropostaCredere
                                     from VEI_NEGOCIACAO 
                                     where EMPRESA = {empresa}  and REVENDA = {revenda} 
                                     and PROPOSTA = {negociacao}  and ID_CREDERE <> '' 
                                     ORDER BY NEGOCIACAO DESC ";
                    }
                }
            }
            if (sql != "")
            {
                // The anonymous object supplies :empresa and :revenda for the formation query; the
                // negotiation queries already have these values written into the text.
                var id = DbContext.ObterLista<IdIntegracaoModel>(sql, new { empresa, revenda }).FirstOrDefault();
                if (id == null)
                    throw new BeltaroException($"Simulação Credere não encontrada", statusCode: 412);

                // A positive proposal id wins over the simulation id, even when both are stored.
                if(id.IdPropostaCredere != null && id.IdPropostaCredere > 0)
                {
                    return $"https://m.meucredere.com.br/proposals/{id.IdPropostaCredere}";
                }

                if (id.IdCredere != null && id.IdCredere != "")
                {
                    return $"https://m.meucredere.com.br/simulations/{id.IdCredere}?store_id={loja}";
                }
                else
                    throw new BeltaroException($"Simulação Credere não encontrada", statusCode: 412);
            }
            throw new BeltaroException($"Simulação Credere não encontrada", statusCode: 412);
        }

        /// <summary>
        /// Traz o de-para da financeira com o credere
        /// </summary>
        /// <param name="Financeira"></param>
        /// <returns></returns>
        public IdNomeCredereModel GetNomeIdCredere(int Financeira)
        {
            return this.DbContext.Obter<IdNomeCredereModel>(@"select ID_CREDERE, NOME_CREDERE from VEI_BANCOS_CREDERE
                                                    where COD_CLIENTE = :Financeira", new { Financeira = Financeira });
        }

        /// <summary>
        /// Insere um no de-para
        /// </summary>
        /// <param name="dados"></param>
        public void PostNomeIdCredere(IdNomeCredereModel dados)
        {
            this.DbContext.Execute(@"Insert into  VEI_BANCOS_CREDERE (ID_CREDERE, NOME_CREDERE) 
                                       values(:IdCredere,:NomeCredere)", dados);
        }

        /// <summary>
        /// Exclui um do de-para
        /// </summary>
        /// <param name="dados"></param>
        public void DeleteNomeIdCredere(IdNomeCredereModel dados)
        {
            this.DbContext.Execute(@"delete from VEI_BANCOS_CREDERE where ID_CREDERE = :IdCredere and NOME_CREDERE = :NomeCredere", dados);
        }

        /// <summary>
        /// Altera as informações do no de-para
        /// </summary>
        /// <param name="dados"></param>
        public void PutNomeIdCredere(IdNomeCredereModel dados)
        {
            this.DbContext.Execute(@"update VEI_BANCOS_CREDERE set ID_CREDERE = :IdCredere, NOME_CREDERE = :NomeCredere", new { dados });
        }

        /// <summary>
        /// Pegar o cliente através da negociação
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="sequencia"></param>
        /// <returns></returns>
        public int GetClienteNegociacao(int empresa, int revenda, long sequencia)
        {
            var sql = $@"select C.CLIENTE
                               from VEI_FORMACAO C
                               where C.EMPRESA = {empresa}
                                 and C.REVENDA = {revenda}
                                 and C.SEQUENCIA = {sequencia}";

            var cliente = DbContext.ObterScalar<int>(sql);

            return cliente;
        }
    }
}
