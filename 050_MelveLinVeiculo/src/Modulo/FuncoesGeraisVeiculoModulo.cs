/*
 * Creates customer-contact records and checks which invoice transaction type may follow a
 * vehicle's earlier exit. NovoContatoTran gets a contact number from BuscaProximoNumeroEmSequence.
 * That method reads a database sequence keyed by company and store, and creates the sequence on
 * first use, seeded from ger_numerador. NovoContatoTran then inserts the CAC_CONTATO row, calling
 * BuscaCodigoDNRenault and BuscaClienteRenault to fill lead columns for RENA stores with origin V.
 * Both VerificaTransacoesVinculadas overloads apply the same rule: one throws on failure, the
 * other returns false with a message. Most queries take an optional transaction so that the
 * sequence draw and the insert can share it.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Builds its FuncoesGerais and GerAprovacaoModulo helpers from the same DbContext the base
    /// class receives, so they share one database context.
    /// </summary>
    public class FuncoesGeraisVeiculoModulo : BaseModulo
    {
        private FuncoesGerais funcoesGerais;
        private readonly GerAprovacaoModulo gerAprovacaoModulo;

        public FuncoesGeraisVeiculoModulo() : this(null) { }

        public FuncoesGeraisVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais(DbContext);
            gerAprovacaoModulo = new GerAprovacaoModulo(DbContext);
        }

        /// <summary>
        /// Returns the new contact number. Pass conexao to draw the number and run the lookups and
        /// the insert in one transaction. RevendaAux, when given, replaces Revenda for the
        /// sequence, the cac_parametro lookup and the stored REVENDA column.
        /// </summary>
        public int NovoContatoTran(int Empresa, int Revenda, string Situacao, string DesContato, string AtivoPassivo, string Origem, int Departamento, long Tipo, long SubTipo, int Usuario, int Encaminhado, int Cliente, int Forma, int OrigemTrafego, string TipoAtendimento = "", string TipoTrafego = "", string DDD1 = null, string Telefone1 = null, string Telefone2 = null, string Telefone3 = null, int? RevendaAux = null, IDbTransaction conexao = null)
        {
            // Stays empty, so ToInt gets an empty string when the CAMPANHA value is built below.
            string CampanhaStr = "";
            int Contato = 0;
            int RevendaSql = 0;
            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // For example, Revenda 3 with RevendaAux 7 numbers and stores the contact under store
            // 7.
            if (RevendaAux == null)
            {
                RevendaSql = Revenda;
            }
            else
            {
                RevendaSql = RevendaAux.Value;
            }

            // The sequence is per company and store, so the same contact number can appear under
            // different stores.
            Contato = (int)BuscaProximoNumeroEmSequence((int)Empresa, RevendaSql, "CAC_CONTATO", "CONTATO", conexao);

            // When the caller gives no service type, the store's default is read from
            // cac_parametro. If no default is set, the value stays empty and is stored as null
            // below.
            if (string.IsNullOrEmpty(TipoAtendimento))
            {
                TipoAtendimento = DbContext.ExecuteScalar<string>(
                @"select tipo_atendimento 
                      from cac_parametro 
                     where empresa = :Empresa
                       and revenda = :revendaSql ", new { Empresa, revendaSql = RevendaSql }, conexao);
            }

            // Combines the application machine's local date with the time of day from DataHoraBD.
            DateTime? DtaContato = DateTime.Now.Date + funcoesGerais.DataHoraBD(null).TimeOfDay;

            // Built from Revenda, not RevendaSql, so the Marca test below follows the caller's
            // store even when RevendaAux is set.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(Empresa, Revenda);
            string SQL = @"INSERT INTO CAC_CONTATO (
                                                        EMPRESA,
                                                        REVENDA,
                                                        CONTATO,
                                                        DTA_CONTATO,
                                                        SITUACAO,
                                                        DES_CONTATO,
                                                        ATIVO_PASSIVO,
                                                        DEPARTAMENTO,
                                                        TIPO_CONTATO,
                                                        SUB_TIPO_CONTATO,
                                                        USUARIO_ABRIU,
                                                        USUARIO_ENCAMINHADO_ORIGINAL,
                                                        USUARIO_ENCAMINHADO,
                                                        CLIENTE,
                                                        FORMA_CONTATO,
                                                        ORIGEM_TRAFEGO,
                                                        ORIGEM, 
                                                        DDD_1, 
                                                        TELEFONE_1, 
                                                        TELEFONE_2, 
                                                        TELEFONE_3,
                                                        CAMPANHA, 
                                                        TIPO_ATENDIMENTO,
                                                        TIPO_TRAFEGO,
                                                        CODIGO_LEAD_NA_RENAULT,
                                                        CODIGO_LEAD_NA_ORIGEM,
                                                        STATUS_LEADS,
                                                        NUMERO_DN,
                                                        EH_CLIENTE_RENAULT,
                                                        DTA_LEADS_ORIGEM,
                                                        SITUACAO_CONTEMPLACAO,
                                                        HORARIO_ATENDIMENTO)
                                values (                
                                                        :Empresa,
                                                        :Revenda,
                                                        :Contato,
                                                        :DtaContato,
                                                        :Situacao,
                                                        :DesContato,
                                                        :AtivoPassivo,
                                                        :Departamento,
                                                        :TipoContato,
                                                        :SubTipoContato,
                                                        :UsuarioAbriu,
                                                        :UsuarioEncaminhadoOriginal,
                                                        :UsuarioEncaminhado,
                                                        :Cliente,
                                                        :FormaContato,
                                                        :OrigemTrafego,
                                                        :Origem,
                                                        :DDD1,
                                                        :Telefone1,
                                                        :Telefone2,
                                                        :Telefone3,
                                                        :Campanha,
                                                        :TipoAtendimento,
                                                        :TipoTrafego,
                                                        :CodigoLeadNaRenault,
                                                        :CodigoLeadNaOrigem,
                                                        :StatusLeadsNumeroDN,
                                                        :NumeroDN,
                                                        :EhClienteRenault,
                                                        :DtaLeadsOrigem,
                                                        :SituacaoContemplacao,
                                                        :HorarioAtendimento)";

            // Empty strings for phones, service type and traffic type are stored as null. For
            // example, Telefone2 = "" writes NULL, not an empty value.
            DbContext.Execute(SQL,
                    new
                    {
                        Empresa,
                        Revenda = RevendaSql,
                        Contato,
                        DtaContato,
                        Situacao,
                        DesContato,
                        AtivoPassivo,
                        Departamento,
                        TipoContato = Tipo,
                        SubTipoContato = SubTipo,
                        UsuarioAbriu = Usuario,
                        UsuarioEncaminhadoOriginal = Encaminhado,
                        UsuarioEncaminhado = Encaminhado,
                        Cliente,
                        FormaContato = Forma,
                        OrigemTrafego,
                        Origem,
                        DDD1 = (string.IsNullOrEmpty(DDD1) ? null : DDD1),
                        Telefone1 = (string.IsNullOrEmpty(Telefone1) ? null : Telefone1),
                        Telefone2 = (string.IsNullOrEmpty(Telefone2) ? null : Telefone2),
                        Telefone3 = (string.IsNullOrEmpty(Telefone3) ? null : Telefone3),

                        Campanha = (funcoesGerais.BuscaNroCampanha(CampanhaStr.ToInt()) > 0 ? funcoesGerais.BuscaNroCampanha(CampanhaStr.ToInt()).ToString() : null),
                        TipoAtendimento = (string.IsNullOrEmpty(TipoAtendimento) ? null : TipoAtendimento),
                        TipoTrafego = (string.IsNullOrEmpty(TipoTrafego) ? null : TipoTrafego),
                        CodigoLeadNaRenault = gerRevendaModulo.Marca == "RENA" && Origem == "V" ? Contato.ToString() : null,
                        CodigoLeadNaOrigem = gerRevendaModulo.Marca == "RENA" && Origem == "V" ? Contato.ToString() : null,
                        StatusLeadsNumeroDN = gerRevendaModulo.Marca == "RENA" && Origem == "V" ? "4" : null,
                        NumeroDN = gerRevendaModulo.Marca == "RENA" && Origem == "V" ? BuscaCodigoDNRenault(Empresa, Revenda, conexao) : null,
                        EhClienteRenault = gerRevendaModulo.Marca == "RENA" && Origem == "V" ? BuscaClienteRenault(Cliente, conexao) : null,
                        DtaLeadsOrigem = gerRevendaModulo.Marca == "RENA" && Origem == "V" ? DtaContato : null,
                        SituacaoContemplacao = gerRevendaModulo.Marca == "RENA" && Origem == "V" ? "*" : null,
                        HorarioAtendimento = gerRevendaModulo.Marca == "RENA" && Origem == "V" ? "01" : null,

                    }, conexao);

            return Contato;
        }

        /// <summary>
        /// Builds the sequence name as table + "E" + company + "R" + store. For example,
        /// CAC_CONTATO, company 1, store 2 gives CAC_CONTATOE1R2. With table CAC_CONTATO and field
        /// SMS, the base becomes SMS, giving SMSE1R2.
        /// </summary>
        private long BuscaProximoNumeroEmSequence(int empresa, int revenda, string tabela, string campo, IDbTransaction dbTransaction)
        {
            long proxNumero;
            string tabelaAux = tabela == "CAC_CONTATO" && campo == "SMS" ? campo : tabela;
            tabelaAux = tabelaAux + "E" + empresa + "R" + revenda;
            // Rows.Find looks the name up by the primary key of the DataTable from
            // PovoaCdsSequences. SQL Server also passes its major version here, while Oracle
            // passes 0.
            DataRow DRSequence = new FuncoesGerais().PovoaCdsSequences(DbContext.IsOracle() ? "ORACLE" : "SQLSERVER", DbContext.IsOracle() ? 0 : VersaoSQLServer(dbTransaction)).Rows.Find(tabelaAux);
            // The extra name comparison means only an exact match reuses the existing sequence.
            if (DRSequence != null && DRSequence["SEQUENCE_NAME"].ToString() == tabelaAux)
            {
                // Oracle reads nextval from dual; SQL Server uses NEXT VALUE FOR. Both return one
                // column named PROXIMO_NUMERO.
                if (DbContext.IsOracle())
                    proxNumero = DbContext.ExecuteScalar<long>("select " + tabelaAux + @".nextval PROXIMO_NUMERO  from dual", new { }, dbTransaction);
                else
                    proxNumero = DbContext.ExecuteScalar<long>("select next value for " + tabelaAux + " PROXIMO_NUMERO", new { }, dbTransaction);
            }
            else
            {
                // The new sequence starts at the highest PROXIMO_NUMERO in ger_numerador for this
                // table, or at 1 when there is none. Numbering therefore carries on from the older
                // numerator table.
                long inicioSequencia = DbContext.ExecuteScalar<long>(@"select coalesce(max(PROXIMO_NUMERO),1) from ger_numerador where tabela = :tabela", new { tabela = tabela }, dbTransaction);
                string stringSQL = @"create sequence " + tabelaAux + @"
                                  minvalue 1
                                  maxvalue 999999999
                                  start with " + inicioSequencia + @"
                                  increment by 1
                                  cache 20";
                // ORDER is added only on Oracle, after CACHE, as the existing comment notes.
                if (DbContext.IsOracle()) stringSQL += @" order"; //ORDER tem que ser definido depois do cache para funcionar no Oracle.
                // Creating the sequence and drawing the first value both use the same transaction
                // passed in.
                DbContext.Execute(stringSQL, new { }, dbTransaction);

                if (DbContext.IsOracle())
                    proxNumero = DbContext.ExecuteScalar<long>("select " + tabelaAux + @".nextval PROXIMO_NUMERO  from dual", new { }, dbTransaction);
                else
                    proxNumero = DbContext.ExecuteScalar<long>("select next value for " + tabelaAux + " PROXIMO_NUMERO", new { }, dbTransaction);
            }
            // Returns one less than the value drawn. For example, a nextval of 150 yields 149, and
            // a fresh sequence started at 1 yields 0 on its first call.
            return proxNumero - 1;
        }
        /// <summary>
        /// Returns the SQL Server major version from SERVERPROPERTY('productversion'), or 0 when
        /// the query returns null or an empty value.
        /// </summary>
        private int VersaoSQLServer(IDbTransaction dbTransaction)
        {
            string stringSQL = @" select SERVERPROPERTY('productversion') VERSAO ";

            string versao = DbContext.ExecuteScalar<string>(stringSQL, new { }, dbTransaction);
            // Keeps the text before the first dot. For example, "15.0.2000.5" gives "15", which
            // becomes 15.
            if (!string.IsNullOrEmpty(versao))
                return CNPUtils.Copy(versao, 0, versao.IndexOf(".")).ToInt();

            return 0;
        }

        /// <summary>
        /// Returns the store's NUMERO_DN from REN_PARAMETRO. Returns null when no row exists or the
        /// value is empty, so callers see a single null case.
        /// </summary>
        public string BuscaCodigoDNRenault(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            string SqlCodigoDN = @" select NUMERO_DN from REN_PARAMETRO
                                  where EMPRESA = :Empresa
                                   and REVENDA = :Revenda";
            string numeroDN = DbContext.ExecuteScalar<string>(SqlCodigoDN, new { Empresa, Revenda }, transaction);
            if (!string.IsNullOrEmpty(numeroDN))
                return numeroDN;
            else
                return null;
        }

        /// <summary>
        /// Returns "S" when any chassis owned by the client links, through its follow-up record and
        /// MOLICAR code, to a model of brand RENAULT, and "N" otherwise.
        /// </summary>
        public string BuscaClienteRenault(int Cliente, IDbTransaction transaction = null)
        {
            string SqlCliente = @" select FP.CHASSI
                                   from OFI_FICHA_PROPRIETARIO FP, 
                                        OFI_FICHA_SEGUIMENTO FS, 
                                        REN_MOLICAR MO
                                  where FP.CLIENTE = :Cliente
                                    and FS.CHASSI  = FP.CHASSI
                                    and MO.MOLICAR = FS.MOLICAR
                                    and MO.MARCA   = 'RENAULT' ";

            // ExecuteScalar takes the first column of the first row, so one matching chassis is
            // enough and it does not matter which one.
            string chassi = DbContext.ExecuteScalar<string>(SqlCliente, new { Cliente }, transaction);
            if (!string.IsNullOrEmpty(chassi))
                return "S";

            return "N";
        }

        /// <summary>
        /// Returns true when transacao has no linked types or the vehicle has no exit movements.
        /// Otherwise it requires that a link from transacao to the type of the first returned
        /// movement exists; if not, it throws.
        /// </summary>
        public bool VerificaTransacoesVinculadas(int empresa, string veiculo, string transacao)
        {
            bool retorno = false;

            List<VerificaTransacaoVinculadaModel> TipoTransacaoVinculada = new FatTipoTransacaoModulo().GetVerificaTransacoesVinculadas(transacao);
            List<GetItemSaidaVeiculosModel> movimentos = new FatMovimentoVeiculoModulo().GetItemSaidaVeiculos(empresa, veiculo);

            // No links configured for this transaction type means no restriction, so the check
            // passes.
            if (TipoTransacaoVinculada == null || !TipoTransacaoVinculada.Any())
            {
                retorno = true;
            }
            else if (movimentos == null || !movimentos.Any())
            {
                retorno = true;
            }
            else
            {
                // Only the first item of the list is compared, so the order returned by
                // GetItemSaidaVeiculos decides which movement is checked.
                var primeiroMovimento = movimentos.First();

                // For example, if transacao "V1" links only to "E5" and the first movement is
                // "E5", the check passes. If that movement is "E7", the method throws.
                if (TipoTransacaoVinculada.Any(t => t.TipoTransacao == transacao && t.TipoTransacaoVinculada == primeiroMovimento.TipoTransacao))
                {
                    retorno = true;
                }
                else
                {
                    // The message lists every linked type with its description, then the note
                    // number, series, transaction type and date of the movement that was compared.
                    StringBuilder erro = new StringBuilder();

                    erro.AppendLine($"Nota do tipo [{transacao}] está vinculada as seguintes transações:");
                    erro.AppendLine();

                    foreach (var v in TipoTransacaoVinculada)
                    {
                        erro.AppendLine($"[{v.TipoTransacaoVinculada}] {v.DesTipoTransacao}");
                    }

                    erro.AppendLine();
                    erro.AppendLine($"Última nota emitida para o veículo [{veiculo}]:");

                    erro.AppendLine($"-Nota: {primeiroMovimento.NumeroNotaFiscal}");
                    erro.AppendLine($"-Série: {primeiroMovimento.SerieNotaFiscal}");
                    erro.AppendLine($"-Transação: {primeiroMovimento.TipoTransacao}");
                    erro.AppendLine($"-Data: {primeiroMovimento.DtaEntradaSaida}");

                    erro.AppendLine();
                    erro.AppendLine("*VERIFIQUE O CADASTRO DE TIPOS DE TRANSAÇÃO*");

                    // Throws a BeltaroException with code 412 instead of returning false, so the
                    // caller's flow stops here.
                    throw new BeltaroException(erro.ToString(), null, 412);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Same rule as the overload above, but a failed check returns false and puts the text in
        /// mensErro instead of throwing. mensErro stays empty whenever the method returns true.
        /// </summary>
        public bool VerificaTransacoesVinculadas(int empresa, string veiculo, string transacao, out string mensErro)
        {
            mensErro = "";
            bool retorno = false;

            List<VerificaTransacaoVinculadaModel> TipoTransacaoVinculada = new FatTipoTransacaoModulo().GetVerificaTransacoesVinculadas(transacao);
            List<GetItemSaidaVeiculosModel> movimentos = new FatMovimentoVeiculoModulo().GetItemSaidaVeiculos(empresa, veiculo);

            if (TipoTransacaoVinculada == null || !TipoTransacaoVinculada.Any())
            {
                retorno = true;
            }
            else if (movimentos == null || !movimentos.Any())
            {
                retorno = true;
            }
            else
            {
                var primeiroMovimento = movimentos.First();

                if (TipoTransacaoVinculada.Any(t => t.TipoTransacao == transacao && t.TipoTransacaoVinculada == primeiroMovimento.TipoTransacao))
                {
                    retorno = true;
                }
                else
                {
                    StringBuilder erro = new StringBuilder();

                    erro.AppendLine($"Nota do tipo [{transacao}] está vinculada as seguintes transações:");
                    erro.AppendLine();

                    foreach (var v in TipoTransacaoVinculada)
                    {
                        erro.AppendLine($"[{v.TipoTransacaoVinculada}] {v.DesTipoTransacao}");
                    }

                    erro.AppendLine();
                    erro.AppendLine($"Última nota emitida para o veículo [{veiculo}]:");

                    erro.AppendLine($"-Nota: {primeiroMovimento.NumeroNotaFiscal}");
                    erro.AppendLine($"-Série: {primeiroMovimento.SerieNotaFiscal}");
                    erro.AppendLine($"-Transação: {primeiroMovimento.TipoTransacao}");
                    erro.AppendLine($"-Data: {primeiroMovimento.DtaEntradaSaida}");

                    erro.AppendLine();
                    erro.AppendLine("*VERIFIQUE O CADASTRO DE TIPOS DE TRANSAÇÃO*");

                    // The message has the same layout as the exception text in the other overload,
                    // so callers of either see the same wording.
                    mensErro = erro.ToString();
                }
            }

            return retorno;
        }
    }
}
