/*
 * Queues a chart-of-accounts report for background processing and offers an account lookup query.
 * PostRelPlanoContas fills a queue record with the fixed library, function and report names, the
 * requesting user and the current time, attaches the JSON from GetJsonRequest and inserts it
 * through GerFilaProcessoModulo. GetJsonRequest cuts database connection details out of the
 * application connection string by key positions and packs them with the report filters.
 * SelRegistroConta returns a lookup descriptor whose SQL lists accounts of one company and dealer.
 */
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Geral.Modulos.RelatoriosApollo
{
    public class RelPlanoContasModulo
    {
        /// <summary>
        /// These fixed values travel in the queue record and the JSON payload, which is where the
        /// queued job reads them from.
        /// </summary>
        private const string nomeRelatorio = "RelatorioPlanoContas";
        private const string nomeRelatorioExtendido = "Relatório de Plano de Contas";
        private const string dllRelatorio = "LDRelatorios";
        private const string nomeFuncao = "AgendamentoProcessoWide";
        private const string usuarioApollo = "ADMIN";
        private const string caminhoRelatorio = @"C:\Temp\";

        public void PostRelPlanoContas(RelPlanoContasModel model)
        {
            GerFilaProcessoModulo mdlFilaProcesso = new GerFilaProcessoModulo();
            GerFilaProcessoModel modelFilaProcesso = new GerFilaProcessoModel();
            GerFilaProcessoItemModel modelFilaProcessoItem = new GerFilaProcessoItemModel();

            modelFilaProcesso.NomeDll = dllRelatorio;
            modelFilaProcesso.NomeFuncao = nomeFuncao;
            modelFilaProcesso.NomeRelatorio = nomeRelatorioExtendido;
            // A new record starts with status "P", no execution date and the current time as
            // request time.
            modelFilaProcesso.Status = "P";
            modelFilaProcesso.Usuario = model.Usuario;
            modelFilaProcesso.DataExecucao = null;
            modelFilaProcesso.DataSolicitacao = DateTime.Now;
            modelFilaProcessoItem.JsonSolicitacao = GetJsonRequest(model);
            modelFilaProcesso.Item = modelFilaProcessoItem;

            mdlFilaProcesso.Insere(modelFilaProcesso);
        }

        private string GetJsonRequest(RelPlanoContasModel model)
        {
            string dllBanco;
            string senhaBanco;
            string instanciaBanco = "";
            
            string strConnection = Conexao.GetConnectionString();
            // The user is read from 8 characters after "User Id" up to one character before
            // "Password"; e.g. "Data Source=X;User Id=u;Password=p" gives "u". The keys must
            // appear in the order Data Source, User Id, Password, since a missing key makes
            // IndexOf return -1 and Substring may throw.
            string usuarioOracle = strConnection.Substring(strConnection.IndexOf("User Id") + 8, strConnection.IndexOf("Password") - (strConnection.IndexOf("User Id") + 9));
            
            if (Conexao.BancoDados() == "ORACLE")
            {
                dllBanco = "dbexpoda40.dll";
                // On Oracle the password runs to the end of the string and the instance is the
                // text between Data Source and User Id.
                senhaBanco = strConnection.Substring(strConnection.IndexOf("Password") + 9, strConnection.Length - (strConnection.IndexOf("Password") + 9 ));
                instanciaBanco = strConnection.Substring(strConnection.IndexOf("Data Source") + 12, strConnection.IndexOf("User Id") - (strConnection.IndexOf("Data Source") + 13));
            }
            else 
            {
                dllBanco = "dbexpida40.dll";
                // Otherwise the password ends before MultipleActiveResultSets, and the instance
                // becomes "DataSource:InitialCatalog", each cut out of its key span the same way
                // as the user.
                senhaBanco = strConnection.Substring(strConnection.IndexOf("Password") + 9, strConnection.IndexOf("MultipleActiveResultSets") - (strConnection.IndexOf("Password") + 10));
                instanciaBanco = strConnection.Substring(strConnection.IndexOf("Data Source") + 12, strConnection.IndexOf("Initial Catalog") - (strConnection.IndexOf("Data Source") + 13));
                instanciaBanco += ":";
                instanciaBanco += strConnection.Substring(strConnection.IndexOf("Initial Catalog") + 16, strConnection.IndexOf("User Id") - (strConnection.IndexOf("Initial Catalog") + 17));
            }

            // The payload is a one-element array; the processing date is today's date as
            // yyyy-MM-dd and the brand comes from GerMarcaModulo for the company and dealer.
            List<JsonRequestPlanoContas> json = new List<JsonRequestPlanoContas>();
            json.Add(new JsonRequestPlanoContas
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Usuario = model.Usuario,
                BancoDados = Conexao.BancoDados(),
                DriverBanco = dllBanco, 
                DataBase = instanciaBanco,
                UsuarioOracle = usuarioOracle, 
                SenhadoBanco = senhaBanco,
                Espelhado = "N",
                DataProcessamento = DateTime.Now.ToString("yyyy-MM-dd"),
                LoginUsuario = usuarioApollo,
                NomeRelatorio = nomeRelatorio,
                Marca = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda),
                AnoMes = model.AnoMes,
                IntervaloConta = model.IntervaloConta,
                Definitivo = model.Definitivo,
                ListarParametros = model.ListarParametros,
                Saldo = model.Saldo,
                Ordem = model.Ordem,
                PathRelatorio = caminhoRelatorio,
            });

            return JsonConvert.SerializeObject(json.ToArray());
        }

        /// <summary>
        /// The company and dealer numbers are written straight into the SQL text; the result is a
        /// single-choice lookup keyed by number, with columns Conta and Descrição and only accounts
        /// whose NIVEL is 'A'.
        /// </summary>
        public SelRegistro SelRegistroConta(int empresa, int revenda)
        {
            string sql = $@"SELECT CONTA, DES_CONTA
                                 FROM CTB_CONTA
                                 WHERE EMPRESA = {empresa}
                                 AND REVENDA = {revenda}
                                 AND NIVEL = 'A' ";
            return new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Conta;Descrição",
                fCommandText = sql,
                Colunas = new[] { "Conta", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false
            };
        }
    }
}
