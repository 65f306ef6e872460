/*
 * Reads and updates sales records ("fichas") in CAC_FICHA and related CRM tables, and lists fichas
 * that have pending search, rescue or revalidation activities. Most methods build SQL text with
 * the key values written in and run it through the shared Conexao instance. When the class is
 * built with a transaction, a few methods send their SQL through the base DbContext inside that
 * transaction instead. Temperature codes are single letters; ObterDescricaoTemperatura and the
 * CASE expressions in the queries turn them into the same display texts.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.CRM.Modulo
{
    public class CacFichaModulo : BaseModulo
    {
        /// <summary>
        /// Its numeric values are written into the TIPO_RESGATE filter of SQL_LISTA_RESGATE_EFETUAR
        /// by ObterResgateRevalidacao.
        /// </summary>
        public enum TipoResgate
        {
            Busca = 0,
            Resgate = 1,
            Revalidacao = 2,
            RevalidacaoExpirado = 3
        }

        #region "Properties"

        /// <summary>
        /// True only when the three-argument constructor received a non-null transaction; it then
        /// sends AtualizaTemperatura, ObterUltimoPotencialTemperaturaFicha and
        /// ExisteAtividadeNaFicha through base.DbContext with DbContextTransacao.
        /// </summary>
        private bool UsaBaseModulo { get; set; }
        private IDbTransaction DbContextTransacao { get; set; }

        #endregion

        #region "SQL"

        /// <summary>
        /// Format slots: {0} is the activity code, placed inside quotes; {1} and {2} are company
        /// and dealership; {3} is a comma-separated, unquoted list of TIPO_RESGATE numbers; {4} is
        /// extra SQL appended to the WHERE clause and may be empty. The derived table keeps the
        /// highest ID_ATIVIDADE per ficha for that code and type list. A ficha is listed only when
        /// that latest activity has status 'P'. The subqueries count TCO/EBR activities with status
        /// 'R' as Recuperacoes and with status 'N' as Tentativas, and take the latest realized VER
        /// contact date as UltimoResgate.
        /// </summary>
        public const string SQL_LISTA_RESGATE_EFETUAR = @"  select CF.FICHA Ficha,
                                                                   CA.CONTATO Contato,	
                                                                   CASE CC.NOVO_USADO
                                                                       WHEN 'N' THEN
                                                                        'NOVO'
                                                                       WHEN 'U' THEN
                                                                        'USADO'
                                                                       WHEN 'C' THEN
                                                                        'VENDA DIRETA'
                                                                    END Interesse,
                                                                    COALESCE(VM.DES_MODELO, VF.DES_FAMILIA) DesModelo,
                                                                    CF.FICHA Ficha,
                                                                    FV.NOME Vendedor,
                                                                    FC.NOME Cliente,
                                                                    CA.DTA_ATIVIDADE DtaDesistencia,
                                                                    case CF.TEMPERATURA
                                                                      when 'A' then 'HOT'
                                                                      when 'B' then 'PROSPECT'
                                                                      when 'D' then 'BUSCA E RESGATE'
                                                                      when 'S' then 'INICIADO ATENDIMENTO'
                                                                      when 'E' then 'ENTREGUE'
                                                                      when 'F' then 'FATURADO'
                                                                      when 'I' then 'INATIVA'
                                                                      when 'K' then 'DESISTÊNCIA'
                                                                      when 'P' then 'NEGÓCIO FECHADO'
                                                                      when 'U' then 'FIRM ORDER'
                                                                      when 'X' then 'VENDA PERDIDA'
                                                                    end Potencial,
                                                                    CA.DTA_CONTATO_AGENDADO DtaPrevisto,
                                                                    (select COUNT(CA2.ID_ATIVIDADE)
                                                                             from CAC_ATIVIDADE CA2
                                                                            where CA2.STATUS = 'R'
                                                                              and CA2.COD_ATIVIDADE = 'TCO'
				                                                              and CA2.COD_TENTATIVA = 'EBR'
				                                                              AND CA2.EMPRESA = CA.EMPRESA
				                                                              AND CA2.REVENDA = CA.REVENDA
				                                                              AND CA2.FICHA = CA.FICHA) Recuperacoes,
                                                                    (select COUNT(CA2.ID_ATIVIDADE)
                                                                             from CAC_ATIVIDADE CA2
                                                                            where CA2.STATUS = 'N'
                                                                              and CA2.COD_ATIVIDADE = 'TCO'
				                                                              and CA2.COD_TENTATIVA = 'EBR'
				                                                              AND CA2.EMPRESA = CA.EMPRESA
				                                                              AND CA2.REVENDA = CA.REVENDA
				                                                              AND CA2.FICHA = CA.FICHA) Tentativas,
                                                                    (select max(DTA_CONTATO_REALIZADO)
                                                                             from CAC_ATIVIDADE CA2
                                                                            where CA2.STATUS = 'R'
                                                                              and CA2.COD_ATIVIDADE = 'VER'
				                                                              AND CA2.EMPRESA = CA.EMPRESA
				                                                              AND CA2.REVENDA = CA.REVENDA
				                                                              AND CA2.FICHA = CA.FICHA) UltimoResgate,
                                                                    CA.ID_ATIVIDADE Atividade
                                                                from CAC_FICHA CF
                                                                inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                inner join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                                                                inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                                                                left join VEI_MODELO VM on (CI.EMPRESA = VM.EMPRESA and CI.MODELO = VM.MODELO)
                                                                inner join VEI_FAMILIA VF on (CI.EMPRESA = VF.EMPRESA and CI.FAMILIA = VF.FAMILIA)
                                                                inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                                                                inner join (select MAX(ID_ATIVIDADE) ID_ATIVIDADE,
                                                                                   EMPRESA,
                                                                                   REVENDA,
                                                                                   FICHA
                                                                              from CAC_ATIVIDADE
                                                                             where COD_ATIVIDADE in ('{0}')
                                                                               and TIPO_RESGATE in ({3})
                                                                             group by EMPRESA, REVENDA, FICHA
                                                                           ) ULTIMA_ATIVIDADE on (ULTIMA_ATIVIDADE.EMPRESA = CF.EMPRESA and ULTIMA_ATIVIDADE.REVENDA = CF.REVENDA and ULTIMA_ATIVIDADE.FICHA = CF.FICHA)
                                                                inner join CAC_ATIVIDADE CA on (CA.EMPRESA = ULTIMA_ATIVIDADE.EMPRESA and CA.REVENDA = ULTIMA_ATIVIDADE.REVENDA and CA.FICHA = ULTIMA_ATIVIDADE.FICHA AND CA.ID_ATIVIDADE = ULTIMA_ATIVIDADE.ID_ATIVIDADE )
                                                                where CF.EMPRESA = {1}
                                                                  and CF.REVENDA = {2}
                                                                  and CA.STATUS = 'P'
                                                                  {4}
                                                             order by CF.FICHA ";

        #endregion

        #region "Construtores"

        /// <summary>
        /// Chains to the single-argument constructor with a null context, so UsaBaseModulo stays
        /// false and every call goes through Conexao.
        /// </summary>
        public CacFichaModulo() : this(null) { }

        public CacFichaModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// A null transaction gives the same behaviour as the single-argument constructor, because
        /// UsaBaseModulo is set from whether a transaction was given.
        /// </summary>
        public CacFichaModulo(IMelveLinDbContext _dbContext, IDbTransaction dbContextTransacao) : base(_dbContext)
        {
            UsaBaseModulo = (dbContextTransacao != null);
            DbContextTransacao = dbContextTransacao;
        }

        #endregion

        /// <summary>
        /// The named placeholders (:Empresa, :Ficha, ...) are filled from the model's matching
        /// properties by Conexao.Execute, not by string formatting.
        /// </summary>
        public void PostCacFicha(CacFichaModel obj)
        {
            var _sql = @"insert into CAC_FICHA 
                            ( EMPRESA, REVENDA, FICHA, DTA_ABERTURA, TEMPERATURA, DTA_ATUALIZACAO_TEMPERATURA, CONTATO_PRINCIPAL ) values 
                            (:Empresa, :Revenda, :Ficha, :DtaAbertura, :Temperatura, :DtaAtualizacaoTemperatura, :ContatoPrincipal)";

            Conexao.GetInstance().Execute<CacFichaModel>(_sql, obj);
        }

        /// <summary>
        /// Any code not listed, including null or lowercase letters, returns an empty string; for
        /// example "K" gives "DESISTÊNCIA" and "Z" gives "".
        /// </summary>
        public static string ObterDescricaoTemperatura(string Temperatura)
        {
            var _temperatura = "";

            #region "Consulta Descrição Temperatura"

            switch (Temperatura)
            {
                case "A":
                    _temperatura = "HOT";
                    break;

                case "B":
                    _temperatura = "PROSPECT";
                    break;

                case "S":
                    _temperatura = "INICIADO ATENDIMENTO";
                    break;

                case "D":
                    _temperatura = "BUSCA E RESGATE";
                    break;

                case "E":
                    _temperatura = "ENTREGUE";
                    break;

                case "F":
                    _temperatura = "FATURADO";
                    break;

                case "I":
                    _temperatura = "INATIVA";
                    break;

                case "K":
                    _temperatura = "DESISTÊNCIA";
                    break;

                case "P":
                    _temperatura = "NEGÓCIO FECHADO";
                    break;

                case "U":
                    _temperatura = "FIRM ORDER";
                    break;

                case "X":
                    _temperatura = "VENDA PERDIDA";
                    break;


            }

            #endregion

            return _temperatura;
        }

        public string ObterDocumentacaoUsado(int Empresa, int Revenda, long Ficha)
        {
            #region "Consulta Campo DOCUMENTACAO_USADO da tabela CAC_FICHA"

            // The key values are formatted straight into the SQL text, so no parameters are bound
            // for this query.
            var _sql = @"select DOCUMENTACAO_USADO from CAC_FICHA
                            where EMPRESA = {0}
                              and REVENDA = {1}
                              and FICHA = {2}";

            var _dataSet = Conexao.GetInstance().GetData(string.Format(_sql, Empresa, Revenda, Ficha)).Tables[0];
            // When a row is found, a NULL column comes back as an empty string through ToString.
            // When no row exists, the method falls through and returns "A".
            if (_dataSet.Rows.Count > 0)
            {
                return _dataSet.Rows[0][0].ToString();
            }

            #endregion

            return "A";
        }

        public DateTime? GetInfoEntrega(int empresa, int revenda, long ficha, long contatoPrincipal)
        {
            #region "Consulta infor de entrega na Ficha" 

            var _sql = $@"select DATA_LIBERACAO AS DataLiberacao from CAC_FICHA
                            where EMPRESA = {empresa} and REVENDA = {revenda} and FICHA = {ficha} and CONTATO_PRINCIPAL = {contatoPrincipal}";

            // A null result means no ficha matched all four keys. The method then returns null,
            // the same as when DATA_LIBERACAO itself holds no date.
            DataEntregaModel register = Conexao.GetInstance().Obter<DataEntregaModel>(_sql, true);
            if (register != null) return register.DataLiberacao;

            #endregion

            return null;
        }


        public void AtualizaInfoEntrega(DataEntregaModel obj)
        {
            // All four keys, including CONTATO_PRINCIPAL, must match the model's values, or no row
            // is updated.
            var _sql = $@"update CAC_FICHA set DATA_LIBERACAO = :DataLiberacao
                            where EMPRESA = :Empresa 
                            and REVENDA = :Revenda 
                            and FICHA = :Ficha
                            and CONTATO_PRINCIPAL = :ContatoPrincipal";

            Conexao.GetInstance().Execute<DataEntregaModel>(_sql, obj);
        }


        public void AtualizaDocumentacaoUsado(int Empresa, int Revenda, long Ficha, string DocumentacaoUsado)
        {
            #region "Atualiza campo DOCUMENTACAO_USADO da tabela CAC_FICHA"

            var _sql = @"update CAC_FICHA
                            set DOCUMENTACAO_USADO = '{0}'
                            where EMPRESA = {1}
                              and REVENDA = {2}
                              and FICHA = {3}";
            // Single quotes are doubled so the value fits inside the quoted literal; for example
            // a'b is written as 'a''b'. A null value formats as an empty string, which stores ''.
            Conexao.GetInstance().ManipulasiData(string.Format(_sql, DocumentacaoUsado?.Replace("'", "''"), Empresa, Revenda, Ficha));

            #endregion
        }

        public void AtualizaTemperatura(int Empresa, int Revenda, long Ficha, string Temperatura)
        {
            // A null or empty temperature skips the update entirely, so a ficha is never cleared
            // to blank through this method.
            if (!string.IsNullOrEmpty(Temperatura))
            {
                #region "Atualiza campo TEMPERATURA da tabela CAC_FICHA"

                var _sql = $@"update CAC_FICHA set TEMPERATURA = '{Temperatura.Replace("'", "''")}'
                            where EMPRESA = {Empresa} 
                            and REVENDA = {Revenda} 
                            and FICHA = {Ficha}";
                // The transactional path makes the change part of the caller's open transaction.
                // The other path runs on its own through the shared connection.
                if (UsaBaseModulo)
                {
                    base.DbContext.Execute(_sql, null, DbContextTransacao);
                }
                else
                {
                    Conexao.GetInstance().ManipulasiData(_sql);
                }

                #endregion
            }
        }

        public List<ResgateRevalidacaoModel> ObterResgateRevalidacao(ObterResgateRevalidacaoModel filtro)
        {
            var tipoResgate = "";
            var _codAtividade = "";
            // Tipo 0 and 1 both use activity code EBR but filter different rescue types; 2 and 3
            // use RVN. For Tipo 2 the list is written directly as "2,3,4", so the subquery reads
            // TIPO_RESGATE in (2,3,4).
            if (filtro.Tipo == 0) //  Acao de Busca CSI
            {
                tipoResgate = $"{(int)TipoResgate.Revalidacao}";
                _codAtividade = "EBR";
            }
            else if (filtro.Tipo == 1) //  Acao de Busca SC "Sob Consulta"
            {
                tipoResgate = $"{(int)TipoResgate.Resgate}";
                _codAtividade = "EBR";
            }
            else if (filtro.Tipo == 2) //  Acao de Resgate CSI
            {
                tipoResgate = "2,3,4";
                _codAtividade = "RVN";
            }
            else if (filtro.Tipo == 3) //  Acao de Resgate SC "Sob Consulta"
            {
                tipoResgate = $"{(int)TipoResgate.Resgate}";
                _codAtividade = "RVN";
            }

            // A ficha number of zero or below adds no filter, so every matching ficha of the
            // company and dealership is listed.
            var _fichaFiltro = "";
            if (filtro.Ficha > 0)
                _fichaFiltro = $" and CF.FICHA = {filtro.Ficha} ";

            // The date range is applied only when a start date is given; the end value is run
            // through UltimaHora before being written as a database-specific literal by
            // CNPUtils.DataHoraPSql.
            if (!string.IsNullOrEmpty(filtro.DtaInicio))
            {
                DateTime? _dtaInicio = filtro.DtaInicio.ToDateTime();
                DateTime? _dtaFim = filtro.DtaFim.ToDateTime();

                _fichaFiltro += $" and CA.DTA_ATIVIDADE between {CNPUtils.DataHoraPSql(_dtaInicio, Conexao.BancoDados())} and {CNPUtils.DataHoraPSql(_dtaFim.GetValueOrDefault().UltimaHora(), Conexao.BancoDados())} ";
            }

            // Argument order must match the placeholders in SQL_LISTA_RESTATE_EFETUAR: code,
            // company, dealership, type list, extra filter. Example: Tipo 3 and Ficha 120 give
            // COD_ATIVIDADE in ('RVN'), TIPO_RESGATE in (1) and " and CF.FICHA = 120 ".
            var _sql = String.Format(SQL_LISTA_RESGATE_EFETUAR, _codAtividade, filtro.Empresa, filtro.Revenda, tipoResgate, _fichaFiltro);

            return Conexao.GetInstance().ObterLista<ResgateRevalidacaoModel>(_sql);
        }

        /// <summary>
        /// Returns SQL text only and does not run it. BancoDados selects the dialect for string
        /// concatenation, so each phone column becomes its area code, a space, then the number.
        /// </summary>
        public string ObterSQLDadosClienteFicha(string BancoDados, int Empresa, int Revenda, long Ficha)
        {
            return $@"select CASE CC.NOVO_USADO
                                    WHEN 'N' THEN
                                    'NOVO'
                                    WHEN 'U' THEN
                                    'USADO'
                                    WHEN 'C' THEN
                                    'VENDA DIRETA'
                                END Interesse,
                                CI.MODELO Modelo,     
                                FC.NOME Cliente,
                                {CNPUtils.SQLConcatCampos(BancoDados, "FC.DDD_TELEFONE", "' '", "FC.TELEFONE")} Telefone,
                                {CNPUtils.SQLConcatCampos(BancoDados, "FC.DDD_CELULAR", "' '", "FC.CELULAR")} Celular,
                                {CNPUtils.SQLConcatCampos(BancoDados, "FC.DDD_FAX", "' '", "FC.FAX")} FoneComercial,
                                CASE CF.TEMPERATURA
                                    WHEN 'B' THEN
                                    'PROSPECT'
                                    WHEN 'A' THEN
                                    'HOT'
                                    WHEN 'X' THEN
                                    'VENDA PERDIDA'
                                END Potencial
                            from CAC_FICHA CF
                            inner join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and
                                                        CI.REVENDA = CF.REVENDA and
                                                        CI.CONTATO = CF.CONTATO_PRINCIPAL)
                            inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and
                                                        CC.REVENDA = CF.REVENDA and
                                                        CC.CONTATO = CF.CONTATO_PRINCIPAL)
                            inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                            left join VEI_MODELO VM on (CI.EMPRESA = VM.EMPRESA and
                                                        CI.MODELO = VM.MODELO)
                            inner join VEI_FAMILIA VF on (CI.EMPRESA = VF.EMPRESA and
                                                        CI.FAMILIA = VF.FAMILIA)

                            where CF.EMPRESA = {Empresa}
                            and CF.REVENDA = {Revenda}
                            and CF.FICHA = {Ficha}";
        }

        public DadosClienteFichaModel ObterDadosClienteFicha(int Empresa, int Revenda, long Ficha)
        {
            // The database name from Conexao.BancoDados is passed so the concatenation syntax in
            // the generated SQL matches the connected database.
            return Conexao.GetInstance().Obter<DadosClienteFichaModel>(ObterSQLDadosClienteFicha(Conexao.BancoDados(), Empresa, Revenda, Ficha), false);
        }

        public string ObterUltimoPotencialTemperaturaFicha(string BancoDados, int Empresa, int Revenda, long Ficha)
        {
            // To keep only the newest row by DTA_ATUALIZACAO_TEMPERATURA, Oracle filters with
            // ROWNUM = 1 outside the ordered subquery, because ROWNUM applied inside would be
            // assigned before sorting. Other databases use "top 1" inside the subquery.
            var strSQL = @$"  SELECT TEMPERATURA 
                               FROM (SELECT {(BancoDados == "ORACLE" ? "" : "top 1")} TEMPERATURA 
                                       FROM CAC_FICHA CF 
                                      WHERE CF.EMPRESA = {Empresa}
                                        AND CF.REVENDA = {Revenda}
                                        AND CF.FICHA = {Ficha}
                                  order by CF.DTA_ATUALIZACAO_TEMPERATURA DESC
                             ) A
                            {(BancoDados == "ORACLE" ? "WHERE ROWNUM = 1" : "")}";

            var _dataSet = "";
            if (UsaBaseModulo)
            {
                // A NULL scalar or a missing row becomes an empty string, matching the empty
                // result of the non-transactional path.
                _dataSet = base.DbContext.ObterScalar<string>(strSQL, null, DbContextTransacao) ?? "";
            }
            else
            {
                var _dt = Conexao.GetInstance().GetData(strSQL).Tables[0];
                if (_dt.Rows.Count > 0)
                {
                    _dataSet = _dt.Rows[0][0].ToString();
                }
            }

            return _dataSet;
        }

        public string ObterTemperaturaFichaPeloContato(int Empresa, int Revenda, long Contato)
        {
            #region "Obter temperatura da ficha pelo CONTATO_PRINCIPAL "

            // The contact is matched against CONTATO_PRINCIPAL. The scalar comes back unchanged
            // from GetScalar, with no COALESCE applied.
            var _sql = $@"select CF.TEMPERATURA from CAC_FICHA CF where CF.EMPRESA = {Empresa} and CF.REVENDA = {Revenda} and CF.CONTATO_PRINCIPAL = {Contato}";
            var _temperatura = Conexao.GetInstance().GetScalar<string>(_sql);
            return _temperatura;

            #endregion
        }

        public long ObterContatoPrincipal(int Empresa, int Revenda, long Ficha)
        {
            // The aggregate always yields exactly one row, so reading Rows[0] below finds a value.
            // COALESCE turns "no ficha found" into 0.
            var _sql = $@"select coalesce(max(CONTATO_PRINCIPAL),0) from CAC_FICHA where EMPRESA = {Empresa} and REVENDA = {Revenda} and FICHA = {Ficha}";

            var _dataSet = Conexao.GetInstance().GetData(_sql).Tables[0];

            return long.Parse(_dataSet.Rows[0][0].ToString());
        }

        public bool FichaTemContatoShowRoom(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                #region "Consulta sql"

                var _fichaShowRoom = 0;
                // Counts CAC_PROVIDENCIA rows of the ficha's principal contact whose contact form
                // has type SHOW and description SHOWROOM. Any count above zero returns true.
                var _sql = $@"select count(0) 
                                  from CAC_PROVIDENCIA CP
                                 inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO and CFC.TIPO_CONTATO = 'SHOW' and CFC.DES_FORMA_CONTATO = 'SHOWROOM')
                                 inner join CAC_CONTATO CC on (CC.EMPRESA = CP.EMPRESA and CC.REVENDA = CP.REVENDA and CC.CONTATO = CP.CONTATO)
                                 inner join CAC_FICHA CF on (CF.EMPRESA = CC.EMPRESA and CF.REVENDA = CC.REVENDA and CF.CONTATO_PRINCIPAL = CC.CONTATO)
                                 where CF.EMPRESA = {Empresa}
                                   and CF.REVENDA = {Revenda}
                                   and CF.FICHA = {Ficha}";

                DataTable _dataTable = Conexao.GetInstance().GetData(_sql).Tables[0];
                _fichaShowRoom = int.Parse(_dataTable.Rows[0][0].ToString());

                return (_fichaShowRoom) > 0;

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure is replaced by a new Exception whose text is this prefix followed by
                // the original message.
                throw new Exception("Falha ao verificar se existe forma de contato ShoeRoom na ficha. " + ex.Message);
            }
        }

        public int ObterCodigoUsuarioFicha(int empresa, int revenda, long ficha)
        {
            try
            {
                #region "Consulta sql"
                int Usuario = 0;
                var _sql = $@"select cc.USUARIO_ENCAMINHADO
                           from CAC_CONTATO cc
                          inner join CAC_FICHA cf on (cf.EMPRESA = cc.EMPRESA and cf.REVENDA = cc.REVENDA	and cf.CONTATO_PRINCIPAL = cc.CONTATO)
                          where cc.empresa = {empresa}
                            and cc.revenda = {revenda}
                            and cf.ficha = {ficha}";

                DataSet _dataSet = Conexao.GetInstance().GetData(_sql);
                // Returns 0 when the ficha has no principal contact row or when
                // USUARIO_ENCAMINHADO is NULL.
                if (_dataSet.Tables[0].Rows.Count > 0)
                    if (!string.IsNullOrEmpty(_dataSet.Tables[0].Rows[0]["USUARIO_ENCAMINHADO"].ToString()))
                        Usuario = int.Parse(_dataSet.Tables[0].Rows[0]["USUARIO_ENCAMINHADO"].ToString());

                return Usuario;

                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao Usuario da Ficha. " + ex.Message);
            }
        }

        public long ObterFichaChassi(int Empresa, int Revenda, string Chassi)
        {
            try
            {
                #region "Consulta sql"

                long _ficha = 0;
                // Only fichas with temperature 'E' whose proposal for the chassis has SITUACAO '7'
                // or '9' qualify. When several match, the first row returned is used, and 0 means
                // none matched.
                var _sql = $@"select cf.FICHA
                               from CAC_CONTATO cc
                              inner join CAC_FICHA cf on (cf.EMPRESA = cc.EMPRESA and cf.REVENDA = cc.REVENDA	and cf.CONTATO_PRINCIPAL = cc.CONTATO)
                              inner join VEI_PROPOSTA VP on (VP.EMPRESA = cc.EMPRESA and VP.REVENDA = cc.REVENDA and VP.CONTATO = cc.CONTATO)
                              inner join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              where cc.empresa = {Empresa}
                                and cc.revenda = {Revenda}
                                and vv.chassi = '{Chassi?.Replace("'", "''")}'
                                and cf.TEMPERATURA = 'E'
                                and VP.SITUACAO in ('7','9')";


                DataSet _dataSet = Conexao.GetInstance().GetData(_sql);
                if (_dataSet.Tables[0].Rows.Count > 0)
                    if (!string.IsNullOrEmpty(_dataSet.Tables[0].Rows[0]["FICHA"].ToString()))
                        _ficha = Int64.Parse(_dataSet.Tables[0].Rows[0]["FICHA"].ToString());

                return _ficha;

                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("Falha Buscar a ficha de venda pelo chassi. " + ex.Message);
            }
        }

        public long ObterFichaPeloContato(int Empresa, int Revenda, long Contato)
        {
            try
            {
                #region "Consulta sql"

                // MAX picks the highest ficha number when one contact heads several fichas, and
                // COALESCE makes it 0 when there are none.
                var _sql = $@"select coalesce(max(CF.FICHA),0) from CAC_FICHA CF where CF.EMPRESA = {Empresa} and CF.REVENDA = {Revenda} and CF.CONTATO_PRINCIPAL = {Contato}";

                long _ficha = Int64.Parse(Conexao.GetInstance().GetData(_sql).Tables[0].Rows[0][0].ToString());

                return _ficha;

                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar o ficha pelo Contato principal. " + ex.Message);
            }
        }

        /// <summary>
        /// Status defaults to "R", so a call without it counts only activities with that status.
        /// Both values are quote-doubled before being placed in the literals.
        /// </summary>
        public bool ExisteAtividadeNaFicha(int Empresa, int Revenda, long Ficha, string CodAtividade, string Status = "R")
        {
            try
            {
                #region "Consulta sql"

                var _fichaContemAtividade = 0;
                var _sql = $@"select count(0) as Quantidade
                                  from CAC_ATIVIDADE CA 
                                 where CA.EMPRESA = {Empresa} 
                                   and CA.REVENDA = {Revenda}
                                   and CA.FICHA = {Ficha}
                                   and CA.COD_ATIVIDADE = '{CodAtividade?.Replace("'", "''")}' 
                                   and CA.STATUS = '{Status?.Replace("'", "''")}'";

                // Both paths give the same count; the transactional one also sees rows written
                // earlier in the caller's uncommitted transaction.
                if (UsaBaseModulo)
                {
                    _fichaContemAtividade = base.DbContext.ObterScalar<int>(_sql, null, DbContextTransacao);
                }
                else
                {
                    DataSet _dataSet = Conexao.GetInstance().GetData(_sql);
                    if (_dataSet.Tables[0].Rows.Count > 0)
                        if (!string.IsNullOrEmpty(_dataSet.Tables[0].Rows[0]["Quantidade"].ToString()))
                            _fichaContemAtividade = int.Parse(_dataSet.Tables[0].Rows[0]["Quantidade"].ToString());
                }
                return (_fichaContemAtividade > 0);

                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao verificar se existe atividade na ficha. " + ex.Message);
            }
        }

        /// <summary>
        /// Retorna o Contato Principal da ficha
        /// </summary>
        public long? RetornaContatoPrincipal(int empresa, int revenda, long ficha, IDbTransaction transacao = null)
        {
            // Unlike most methods here, the keys are bound as named parameters from the anonymous
            // object. The transaction comes from the argument rather than from the constructor.
            string sql = @"select COALESCE(cf.CONTATO_PRINCIPAL,0) AS CONTATO_PRINCIPAL 
                    from CAC_FICHA cf 
                   where cf.EMPRESA = :empresa
                     and cf.REVENDA = :revenda
                     and cf.FICHA   = :ficha ";

            return DbContext.ExecuteScalar<long?>(sql, new { empresa, revenda, ficha }, transacao);
        }
    }
}
