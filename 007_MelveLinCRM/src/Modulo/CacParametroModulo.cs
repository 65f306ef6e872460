using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Reflection;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Reads the CRM parameters (CAC_PARAMETRO), one row per empresa and revenda. The methods
    /// without empresa/revenda arguments read the row of the pair given to the constructor.
    /// A flag reads as set only when its column holds 'S'; a missing row reads as not set.
    /// </summary>
    public class CacParametroModulo : BaseModulo, ICacParametroModulo
    {
        private readonly int empresa;
        private readonly int revenda;

        /// <summary>
        /// "COLUNA as Propriedade" for every [Column] property of CacParametroCompletoModel, so
        /// Dapper fills the model by property name. A column may have more than one property
        /// (SUB_TIPO_CONTATO_INTEG_TER): the read fills them all, the update writes the last declared
        /// (SubTipoContatoIntegTer, the one CacParametroUpdateModel copies).
        /// </summary>
        private static readonly ILookup<string, string> colunasCompleto = typeof(CacParametroCompletoModel)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanWrite && p.GetCustomAttribute<ColumnAttribute>() != null)
            .ToLookup(p => p.GetCustomAttribute<ColumnAttribute>().Name.ToUpperInvariant(), p => p.Name);

        public CacParametroModulo() : this(null)
        { }

        public CacParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        public CacParametroModulo(int empresa, int revenda) : this(null)
        {
            this.empresa = empresa;
            this.revenda = revenda;
        }

        public CacParametroModulo(int empresa, int revenda, IMelveLinDbContext dbContext) : this(dbContext)
        {
            this.empresa = empresa;
            this.revenda = revenda;
        }

        #region Registro

        /// <summary>
        /// The whole parameter row of the pair, or null when the pair has none.
        /// </summary>
        public CacParametroCompletoModel ObterRegistroCacParametro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = "select " + string.Join(", ", colunasCompleto.SelectMany(c => c.Select(p => c.Key + " as " + p))) + @"
                            from CAC_PARAMETRO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda";

            return DbContext.Obter<CacParametroCompletoModel>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Saves the whole settings row of the model's pair: every column of the model except the
        /// key is written (a null clears the column).
        /// </summary>
        public string AtualizaParametrosCrmModulo(CacParametroCompletoModel registro, IDbTransaction transaction = null)
        {
            string sql = "update CAC_PARAMETRO set " + string.Join(", ", colunasCompleto
                             .Where(c => c.Key != "EMPRESA" && c.Key != "REVENDA")
                             .Select(c => c.Key + " = :" + c.Last())) + @"
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro atualizado com sucesso";
            }

            return "Nenhum registro foi atualizado";
        }

        /// <summary>
        /// The value of one column of the row, typed; default(T) when the row or the value is
        /// missing. Only the columns of CacParametroCompletoModel are accepted.
        /// </summary>
        public T ObterCampo<T>(int empresa, int revenda, string coluna)
        {
            string nome = (coluna ?? string.Empty).Trim().ToUpperInvariant();
            if (!colunasCompleto.Contains(nome))
                throw new ArgumentException($"Coluna [{coluna}] não pertence a CAC_PARAMETRO.", nameof(coluna));

            return ObterValor<T>(nome, empresa, revenda);
        }

        /// <summary>
        /// The value of one column of the row, as text; null when the row or the value is missing.
        /// Only the columns of CacParametroCompletoModel are accepted.
        /// </summary>
        public string ObterColunaEspecificoCacParametro(int empresa, int revenda, string coluna)
        {
            string nome = (coluna ?? string.Empty).Trim().ToUpperInvariant();
            if (!colunasCompleto.Contains(nome))
                throw new ArgumentException($"Coluna [{coluna}] não pertence a CAC_PARAMETRO.", nameof(coluna));

            return ObterValor<object>(nome, empresa, revenda)?.ToString();
        }

        /// <summary>
        /// The visit-record contact defaults and the users told of suggestions and complaints.
        /// </summary>
        public CacParametroRegistroVisitaModel ObterParametrosRegistroVisita(int empresa, int revenda)
        {
            string sql = @"select EMPRESA as Empresa,
                                  REVENDA as Revenda,
                                  DIAS_ATUALIZACAO_CLIENTE as DiasAtualizacaoCliente,
                                  FORMA_CONTATO_REG_VIS as FormaContatoRegVis,
                                  TIPO_CONTATO_REG_VIS as TipoContatoRegVis,
                                  SUB_TIPO_CONTATO_REG_VIS as SubTipoContatoRegVis,
                                  ORIGEM_TRAFEGO_REG_VIS as OrigemTrafegoRegVis,
                                  USU_SUGESTAO_VEICULOS as UsuSugestaoVeiculos,
                                  USU_SUGESTAO_ASSIS_TECNICA as UsuSugestaoAssisTecnica,
                                  USU_SUGESTAO_PECAS as UsuSugestaoPecas,
                                  USU_SUGESTAO_FINANCEIRO as UsuSugestaoFinanceiro,
                                  USU_RECLAMACAO_VEICULOS as UsuReclamacaoVeiculos,
                                  USU_RECLAMACAO_ASSIS_TECNICA as UsuReclamacaoAssisTecnica,
                                  USU_RECLAMACAO_PECAS as UsuReclamacaoPecas,
                                  USU_RECLAMACAO_FINANCEIRO as UsuReclamacaoFinanceiro
                             from CAC_PARAMETRO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda";

            return DbContext.Obter<CacParametroRegistroVisitaModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// The alert window (start and end hour) of the pair, or null without a row.
        /// </summary>
        public CacParametroHoraLAertaModel ObterHoraAlerta(int empresa, int revenda)
        {
            string sql = @"select HORA_ALERTA_INI as HoraAlertaIni,
                                  HORA_ALERTA_FIM as HoraAlertaFim
                             from CAC_PARAMETRO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda";

            return DbContext.Obter<CacParametroHoraLAertaModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Whether a contact is blocked per client and whether contacts of other stores can be
        /// searched.
        /// </summary>
        public CacParametroBloqueioPesquisaContatoModel ObterRegistroCacParametroModulo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"select BLOQUEIO_CONTATO_POR_CLIENTE as BloqueioContatoPorCliente,
                                  PESQ_CONTATO_OUTRAS_REV as PesqContatoOutrasRev
                             from CAC_PARAMETRO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda";

            return DbContext.Obter<CacParametroBloqueioPesquisaContatoModel>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// The defaults of a new contact of origin 'C' (the *_CON columns).
        /// </summary>
        public CacParametroConModel GetParametrosNovoContato(int empresa, int revenda)
        {
            string sql = @"select TIPO_CONTATO_CON as TipoContatoCon,
                                  SUB_TIPO_CONTATO_CON as SubTipoContatoCon,
                                  FORMA_CONTATO_CON as FormaContatoCon,
                                  ORIGEM_TRAFEGO_CON as OrigemTrafegoCon
                             from CAC_PARAMETRO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda";

            return DbContext.Obter<CacParametroConModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// The defaults of a new contact of a segment, origin 'G' (the *_SEG columns).
        /// </summary>
        public CacParametroSegModel GetParametrosNovoContatoSeg(int empresa, int revenda)
        {
            string sql = @"select TIPO_CONTATO_SEG as TipoContatoSeg,
                                  SUB_TIPO_CONTATO_SEG as SubTipoContatoSeg,
                                  FORMA_CONTATO_SEG as FormaContatoSeg,
                                  ORIGEM_TRAFEGO_SEG as OrigemTrafegoSeg
                             from CAC_PARAMETRO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda";

            return DbContext.Obter<CacParametroSegModel>(sql, new { empresa, revenda });
        }

        #endregion

        #region Flags

        public bool MostrarCampanhas(int empresa, int revenda)
        {
            return Marcado("MOSTRAR_CAMPANHAS", empresa, revenda);
        }

        /// <summary>
        /// "S" when clients are also classified as gold, silver and bronze; "N" otherwise.
        /// </summary>
        public string ClassificaClienteEspecial(int empresa, int revenda)
        {
            return Marcado("CLASSIFICA_CLIENTE_ESPECIAL", empresa, revenda) ? "S" : "N";
        }

        public bool UtilizaIntegracaoDigitro(int empresa, int revenda)
        {
            return Marcado("DIGITRO_UTILIZA_INTEGRACAO", empresa, revenda);
        }

        /// <summary>
        /// Whether new contacts are shared out by the sellers' number of contacts.
        /// </summary>
        public bool UtilizarNroContatos(int empresa, int revenda)
        {
            return Marcado("UTILIZAR_NRO_CONTATOS", empresa, revenda);
        }

        public bool UsaSMS()
        {
            return Marcado("ENVIAR_MENSAGEM_SMS", empresa, revenda);
        }

        /// <summary>
        /// Whether the pair sends SMS messages (ENVIAR_MENSAGEM_SMS = 'S').
        /// </summary>
        public bool BuscaEnviaMensagemSMS(int empresa, int revenda)
        {
            return Marcado("ENVIAR_MENSAGEM_SMS", empresa, revenda);
        }

        public bool ObrigaCPFCliSimplificado()
        {
            return Marcado("OBRIGA_CPF_CLI_SIMPLIFICADO", empresa, revenda);
        }

        public bool CPFSemRGProspect()
        {
            return Marcado("CPF_SEM_RG_PROSPECT", empresa, revenda);
        }

        public bool RequisitarTelefone()
        {
            return Marcado("REQUISITAR_TELEFONE", empresa, revenda);
        }

        public bool RequisitarCategoria()
        {
            return Marcado("REQUISITAR_CATEGORIA", empresa, revenda);
        }

        #endregion

        #region Valores

        public int? PaisCelularPadrao()
        {
            return ObterValor<int?>("PAIS_CELULAR_PADRAO", empresa, revenda);
        }

        public int? CategoriaPadrao()
        {
            return ObterValor<int?>("CATEGORIA_PADRAO", empresa, revenda);
        }

        /// <summary>
        /// TIPO_CLIENTE: the type a new client gets; 'P' (prospect) when the pair has none.
        /// </summary>
        public char TipoCliente()
        {
            string tipo = ObterValor<string>("TIPO_CLIENTE", empresa, revenda)?.Trim();
            return string.IsNullOrEmpty(tipo) ? 'P' : tipo[0];
        }

        /// <summary>
        /// DIAS_RECEPCAO: the days the contact screen looks back for reception records.
        /// </summary>
        public int? ObtemDiasRecepcaoCacParametro(int empresa, int revenda)
        {
            return ObterValor<int?>("DIAS_RECEPCAO", empresa, revenda);
        }

        /// <summary>
        /// TIPO_ATENDIMENTO: the default attendance type of new contacts.
        /// </summary>
        public long? ObtemTipoAtendimentoCacParametro(int empresa, int revenda)
        {
            return ObterValor<long?>("TIPO_ATENDIMENTO", empresa, revenda);
        }

        /// <summary>
        /// UTILIZA_INTEGRACAO_LEADVW: 'S' when the dealership takes the VW leads integration.
        /// </summary>
        public char? ObtemUtilizaIntegracaoLeadvwCacParametro(int empresa, int revenda)
        {
            string valor = ObterValor<string>("UTILIZA_INTEGRACAO_LEADVW", empresa, revenda)?.Trim();
            return string.IsNullOrEmpty(valor) ? null : valor[0];
        }

        /// <summary>
        /// INTERESSES_POR_CONTATO: how many interests one contact may hold.
        /// </summary>
        public int? ObtemInteressesPorContatoCacParametro(int empresa, int revenda)
        {
            return ObterValor<int?>("INTERESSES_POR_CONTATO", empresa, revenda);
        }

        /// <summary>
        /// The SMS provider letter ('H', 'M', 'S'...), or '\0' when none is set.
        /// </summary>
        public char ObterProvedorSMS(int empresa, int revenda)
        {
            string provedor = ObterValor<string>("PROVEDOR_SMS", empresa, revenda);
            return string.IsNullOrEmpty(provedor) ? '\0' : provedor[0];
        }

        public string ObterUrlServicoSMS(int empresa, int revenda)
        {
            return ObterValor<string>("URL_SERVICO_SMS", empresa, revenda);
        }

        public string GetDescricaoNovoContatoFAA(int empresa, int revenda)
        {
            return ObterValor<string>("DESCRICAO_NOVO_CONTATO_FAA", empresa, revenda);
        }

        /// <summary>
        /// CATEGORIA_PADRAO of the pair: the category a client registered without one gets.
        /// </summary>
        public int? RetornaCategoriaPadrao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return ObterValor<int?>("CATEGORIA_PADRAO", empresa, revenda, transaction);
        }

        /// <summary>
        /// AVISA_VENDEDOR_CLI_OFI as the character code of its flag ('S' or 'N'), null when unset.
        /// </summary>
        public int? RetornaAvisaVendedorCliOfi(int empresa, int revenda)
        {
            string avisa = ObterValor<string>("AVISA_VENDEDOR_CLI_OFI", empresa, revenda)?.Trim();
            return string.IsNullOrEmpty(avisa) ? null : avisa[0];
        }

        /// <summary>
        /// USUARIOS_ALERTA_OS: the comma-separated users alerted when a client's work order opens.
        /// </summary>
        public string RetornaUsuariosAlertaOS(int empresa, int revenda)
        {
            return ObterValor<string>("USUARIOS_ALERTA_OS", empresa, revenda);
        }

        /// <summary>
        /// CLIENTE_NAO_IDENTIFICADO: the client code used for walk-ins not identified.
        /// </summary>
        public int? ObterClienteNaoIdentificado(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return ObterValor<int?>("CLIENTE_NAO_IDENTIFICADO", empresa, revenda, transaction);
        }

        /// <summary>
        /// AGENDA_CLIENTE_NAOIDENTIFICADO of the company/dealership pairs of the list (the
        /// "empresa.revenda" list the screens send); with several pairs the highest code set.
        /// </summary>
        public int? ObterAgendaClienteNaoIdentificado(string empresaRevenda)
        {
            var filtro = MelveLin.Utils.CNPComponentes.CNPUtils.GetSqlInClauseEmpresaRevenda(empresaRevenda, "EMPRESA", "REVENDA");
            string sql = $@"select max(AGENDA_CLIENTE_NAOIDENTIFICADO)
                              from CAC_PARAMETRO
                             where {filtro.Command}";

            return DbContext.ObterScalar<int?>(sql, filtro.Parameter);
        }

        /// <summary>
        /// MOSTRA_REVISOES_ABERTURA_OS: whether the due services are shown when a work order opens.
        /// </summary>
        public char? ObtemMostraRevisoesAberturaOS(int empresa, int revenda)
        {
            string mostra = ObterValor<string>("MOSTRA_REVISOES_ABERTURA_OS", empresa, revenda)?.Trim();
            return string.IsNullOrEmpty(mostra) ? null : mostra[0];
        }

        #endregion

        #region Configurações gerais do FAA

        /// <summary>
        /// The CAC_PARAMETRO columns of the FAA general settings screen ("COLUNA as Propriedade" of
        /// CacParametroModel); InteresseObrigatorio lives in VEI_PARAMETRO.
        /// </summary>
        private static readonly Dictionary<string, string> colunasConfigGeralFAA = new Dictionary<string, string>
        {
            { "OBRIGA_TESTDRIVE_ATENDIMENTO", nameof(CacParametroModel.ObrigaTestdriveAtendimento) },
            { "RSE_FORMATEL", nameof(CacParametroModel.RseFormaTel) },
            { "RSE_FORMAWEB", nameof(CacParametroModel.RseFormaWeb) },
            { "RSE_FORMAPRE", nameof(CacParametroModel.RseFormaPre) },
            { "FAA_QUESTIONARIO_RESGATE", nameof(CacParametroModel.FaaQuestionarioResgate) },
            { "FAA_QUESTAO_RESG_AVAL_VEND", nameof(CacParametroModel.FaaQuestaoResgAvalVend) },
            { "FAA_QUESTAO_RESG_BESTDRIVE", nameof(CacParametroModel.FaaQuestaoResgBestdrive) },
            { "OBRIGA_QUESTIONARIO_ATEND", nameof(CacParametroModel.ObrigaQuestionarioAtend) },
            { "RSE_QUESTIONARIO_PADRAO", nameof(CacParametroModel.RseQuestionarioPadrao) },
            { "OBRIGA_MOTIVO_NAOVENDA", nameof(CacParametroModel.ObrigaMotivoNaoVenda) },
            { "UTILIZA_DTA_BASE_VENDEDOR", nameof(CacParametroModel.UtilizaDtaBaseVendedor) },
            { "CONTABILIZA_CONTATOS_TEL", nameof(CacParametroModel.ContabilizaContatosTel) },
            { "DESCRICAO_NOVO_CONTATO_FAA", nameof(CacParametroModel.DescricaoNovoContatoFaa) },
            { "DIAS_LIMITE_PROXIMO_CONTATO", nameof(CacParametroModel.DiasLimiteProximoContato) },
            { "ABERTURA_PROPOSTA", nameof(CacParametroModel.AberturaProposta) },
            { "RSE_ORIGEMLEAD", nameof(CacParametroModel.RseOrigemLead) },
            { "RSE_ORIGEMOFICINA", nameof(CacParametroModel.RseOrigemOficina) },
            { "RSE_QUESTIONARIO", nameof(CacParametroModel.RseQuestionario) },
            { "USUARIO_RESGATE", nameof(CacParametroModel.UsuarioResgate) }
        };

        /// <summary>
        /// The FAA general settings of the pair; null when CAC_PARAMETRO has no row for it.
        /// </summary>
        public CacParametroModel ObterConfigGeralFAA(int empresa, int revenda)
        {
            string sql = "select CP.EMPRESA as Empresa, CP.REVENDA as Revenda, " +
                         string.Join(", ", colunasConfigGeralFAA.Select(c => "CP." + c.Key + " as " + c.Value)) + @",
                                 VP.INTERESSE_OBRIGATORIO as InteresseObrigatorio
                            from CAC_PARAMETRO CP
                            left join VEI_PARAMETRO VP on (VP.EMPRESA = CP.EMPRESA and VP.REVENDA = CP.REVENDA)
                           where CP.EMPRESA = :empresa
                             and CP.REVENDA = :revenda";

            return DbContext.Obter<CacParametroModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Inserts the pair's CAC_PARAMETRO row with the FAA settings and sets INTERESSE_OBRIGATORIO
        /// of its VEI_PARAMETRO row, in one transaction.
        /// </summary>
        public void GravarConfigGeralFAA(CacParametroModel model)
        {
            string sql = "insert into CAC_PARAMETRO (EMPRESA, REVENDA, " + string.Join(", ", colunasConfigGeralFAA.Keys) + @")
                          values (:Empresa, :Revenda, " + string.Join(", ", colunasConfigGeralFAA.Values.Select(v => ":" + v)) + ")";

            ExecutaConfigGeralFAA(sql, model);
        }

        /// <summary>
        /// Updates the FAA settings of the pair's CAC_PARAMETRO row and INTERESSE_OBRIGATORIO of its
        /// VEI_PARAMETRO row, in one transaction.
        /// </summary>
        public void AlterarConfigGeralFAA(CacParametroModel model)
        {
            string sql = "update CAC_PARAMETRO set " + string.Join(", ", colunasConfigGeralFAA.Select(c => c.Key + " = :" + c.Value)) + @"
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda";

            ExecutaConfigGeralFAA(sql, model);
        }

        private void ExecutaConfigGeralFAA(string sqlCacParametro, CacParametroModel model)
        {
            var transacao = DbContext.IniciaTransacao();
            try
            {
                DbContext.Execute(sqlCacParametro, model, transacao);
                DbContext.Execute(@"update VEI_PARAMETRO set INTERESSE_OBRIGATORIO = :InteresseObrigatorio
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda",
                                  model, transacao);

                DbContext.CommitTransaction(transacao);
            }
            catch
            {
                DbContext.RollbackTransaction(transacao);
                throw;
            }
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// One column of the pair's row; the column name comes from this class, never from a caller.
        /// </summary>
        private T ObterValor<T>(string coluna, int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = $@"select {coluna}
                              from CAC_PARAMETRO
                             where EMPRESA = :empresa
                               and REVENDA = :revenda";

            return DbContext.ObterScalar<T>(sql, new { empresa, revenda }, transaction);
        }

        private bool Marcado(string coluna, int empresa, int revenda)
        {
            return ObterValor<string>(coluna, empresa, revenda)?.Trim() == "S";
        }

        #endregion
    }
}
