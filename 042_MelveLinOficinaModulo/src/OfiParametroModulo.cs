/*
 * Reads the workshop parameter row in OFI_PARAMETRO, located by EMPRESA and REVENDA, plus two
 * columns of GER_REVENDA, and turns the values into flags, nullable codes, result models and
 * selection lists. Most properties use the instance Empresa and Revenda and keep the first
 * non-null result in a backing field, so those two values must be set before the first read. The
 * methods instead take empresa and revenda as arguments, and some also take an optional
 * transaction. Flags are stored as 'S'/'N' characters and only 'S' counts as true. The
 * ficha-simplificada methods supply the default values that the SelRegistro builders preselect.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulo;
using MelveLin.Veiculo.Modulo;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Results.Faturamento;

namespace MelveLin.Oficina.Modulo
{
    // OfiParametroModulo
    public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
    {
        /// <summary>
        /// Key used by the lazy properties and by ObterDadosOfiParametro; the constructor that
        /// takes only a database context leaves it at 0, so it must be assigned before those
        /// members are read.
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Second key for the same members as Empresa; its initial value follows the same rule.
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        ///  Relacionamento com orcamento para verificar se deve autorizar o orcamento
        /// </summary>
        public bool DeveAutorizarOrcamento(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Only the character 'S' returns true. Any other stored value, such as 'N', returns
            // false. The arguments are used instead of the instance properties, so this works even
            // when Empresa and Revenda are not set.
            return DbContext.ObterScalar<char>("SELECT AUTORIZAR_ORCAMENTO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction) == 'S';
        }

        #region CheckListPadraoEntrega
        /// <summary>
        /// Backing field that can be assigned only through the private setter; the getter never
        /// writes to it.
        /// </summary>
        private int? _CheckListPadraoEntrega { get; set; }
        public int? CheckListPadraoEntrega
        {
            get
            {
                // A value already assigned through the private setter short-circuits the query.
                if (_CheckListPadraoEntrega != null)
                {
                    return _CheckListPadraoEntrega.Value;
                }
                // Without a preset value, every read runs this query again, using the instance
                // Empresa and Revenda.
                string sql = @"select LISTA_PADRAO_ENTREGA from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda ";
                return DbContext.ExecuteScalar<int?>(sql, new { Empresa = Empresa, Revenda = Revenda });
            }
            private set { _CheckListPadraoEntrega = value; }
        }
        #endregion

        #region property UtilizaControleCategoriaOs
        /// <summary>
        /// Cache for the property below; null means "not loaded yet" and is also what a null column
        /// gives, so a null column is fetched again on every read.
        /// </summary>
        private string _UtilizaControleCategoriaOs { get; set; }
        public string UtilizaControleCategoriaOs
        {
            get
            {
                // Returns the cached string after the first non-null load, so later changes to
                // Empresa or Revenda do not refresh it.
                if (this._UtilizaControleCategoriaOs != null)
                {
                    return this._UtilizaControleCategoriaOs;
                }
                string sSql = "SELECT UTILIZA_CONTROLE_CATEGORIA_OS " +
                              "FROM   OFI_PARAMETRO " +
                              "WHERE  EMPRESA = :Empresa and REVENDA = :Revenda";

                // Stores the result before returning it, so later reads skip the database as long
                // as the column was not null.
                this._UtilizaControleCategoriaOs = this.DbContext.ExecuteScalar<string>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return this._UtilizaControleCategoriaOs;
            }
            private set
            {
                this._UtilizaControleCategoriaOs = value;
            }
        }
        #endregion UtilizaControleCategoriaOs


        #region UtilizaIndustrializacao
        /// <summary>
        /// Cache with the same null-means-reload rule as _UtilizaControleCategoriaOs.
        /// </summary>
        private string _UtilizaIndustrializacao { get; set; }
        public string UtilizaIndustrializacao
        {
            get
            {
                if (this._UtilizaIndustrializacao != null)
                {
                    return this._UtilizaIndustrializacao;
                }
                string sSql = "SELECT UTILIZA_INDUSTRIALIZACAO " +
                              "FROM   OFI_PARAMETRO " +
                              "WHERE  EMPRESA = :Empresa and REVENDA = :Revenda";

                // Keeps the value for later reads, but only a non-null result stops the next read
                // from querying again.
                this._UtilizaIndustrializacao = this.DbContext.ExecuteScalar<string>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return this._UtilizaIndustrializacao;
            }
            private set
            {
                this._UtilizaIndustrializacao = value;
            }
        }
        #endregion UtilizaIndustrializacao

        /// <summary>
        /// Lazy cache for FORMA_CONTATO. A null column is read again on every access, and a loaded
        /// value stays even if Empresa or Revenda change.
        /// </summary>
        private int? _FormaContato;
        public int? FormaContato
        {
            get
            {
                if (_FormaContato != null)
                {
                    return _FormaContato.Value;
                }
                string sSql = "select FORMA_CONTATO " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";
                // ExecuteScalar<int?> lets a null column stay null and not turn into 0, which
                // keeps the reload check working.
                this._FormaContato = this.DbContext.ExecuteScalar<int?>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return this._FormaContato;
            }
        }

        /// <summary>
        /// Lazy cache for TIPO_CONTATO, with the same reload rule as _FormaContato.
        /// </summary>
        private int? _TipoContato;
        public int? TipoContato
        {
            get
            {
                if (this._TipoContato != null)
                {
                    return this._TipoContato.Value;
                }
                string sSql = "select TIPO_CONTATO " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";
                this._TipoContato = this.DbContext.ExecuteScalar<int?>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return this._TipoContato;
            }
        }

        /// <summary>
        /// Lazy cache for SUB_TIPO_CONTATO; these three contact defaults are also returned together
        /// by ObterPadroesNovoContatoOficina.
        /// </summary>
        private int? _SubTipoContato;
        public int? SubTipoContato
        {
            get
            {
                if (this._SubTipoContato != null)
                {
                    return this._SubTipoContato.Value;
                }
                string sSql = "select SUB_TIPO_CONTATO " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";
                this._SubTipoContato = this.DbContext.ExecuteScalar<int?>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return this._SubTipoContato;
            }
        }

        /// <summary>
        /// Lazy cache for MULTIPLO_AGENDAMENTO, returned as the raw string with no 'S' conversion.
        /// </summary>
        private string _MultiploAgendamento;
        public string MultiploAgendamento
        {
            get
            {
                if (this._MultiploAgendamento != null)
                {
                    return this._MultiploAgendamento;
                }
                string sSql = "select MULTIPLO_AGENDAMENTO " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";
                this._MultiploAgendamento = this.DbContext.ExecuteScalar<string>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return this._MultiploAgendamento;
            }
        }

        /// <summary>
        /// Lazy cache for MOTIVO_DTA_PROMETIDA, read as a nullable single character.
        /// </summary>
        private char? _MotivoDataPrometida;
        public char? MotivoDataPrometida
        {
            get
            {
                if (_MotivoDataPrometida != null)
                {
                    return _MotivoDataPrometida;
                }
                string sSql = "select MOTIVO_DTA_PROMETIDA " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";
                // A null column leaves the cache empty, so the next read queries again.
                _MotivoDataPrometida = this.DbContext.ExecuteScalar<char?>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return _MotivoDataPrometida;
            }
        }

        /// <summary>
        /// Lazy cache for ATRASO_AGENDA; the property name treats the stored number as minutes.
        /// </summary>
        private int? _MinutosAtrasoAgenda;
        public int? MinutosAtrasoAgenda
        {
            get
            {
                if (_MinutosAtrasoAgenda != null)
                {
                    return _MinutosAtrasoAgenda.Value;
                }
                string sSql = "select ATRASO_AGENDA " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";
                _MinutosAtrasoAgenda = this.DbContext.ExecuteScalar<int?>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return _MinutosAtrasoAgenda;
            }
        }

        /// <summary>
        /// Lazy cache for CONTROLE_REVISOES, returned as the raw string.
        /// </summary>
        private string _ControleRevisoes;
        public string ControleRevisoes
        {
            get
            {
                if (_ControleRevisoes != null)
                {
                    return _ControleRevisoes;
                }
                string sSql = "select CONTROLE_REVISOES " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";
                _ControleRevisoes = this.DbContext.ExecuteScalar<string>(sSql, new { Empresa = this.Empresa, Revenda = this.Revenda });
                return _ControleRevisoes;
            }
        }

        #region ObrigarDataVendaFicha
        /// <summary>
        /// Has no cache, so each read runs the query and picks up the current row for Empresa and
        /// Revenda.
        /// </summary>
        public bool ObrigarDataVendaFicha
        {
            get
            {
                string sSql = "select OBRIGAR_DTAVENDA_FICHA " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";

                // The anonymous object takes its member names from the Empresa and Revenda
                // properties, which match the :Empresa and :Revenda placeholders.
                var obrigar = DbContext.ExecuteScalar<string>(sSql, new { Empresa, Revenda });
                // A null column or a missing row gives false, because only the exact string "S" is
                // true.
                return (obrigar == "S");
            }
        }
        #endregion ObrigarDataVendaFicha

        #region BloquearAlteracaoKmOsAberta
        /// <summary>
        /// Queried on every read, like ObrigarDataVendaFicha.
        /// </summary>
        public bool BloquearAlteracaoKmOsAberta
        {
            get
            {
                string sSql = "select BLOQ_ALTERACAO_KM_OS_ABERTA " +
                              "from OFI_PARAMETRO " +
                              "where EMPRESA = :Empresa and REVENDA = :Revenda";

                string result = DbContext.ExecuteScalar<string>(sSql, new { Empresa, Revenda });
                // Only "S" blocks the change; "N", null or a missing row gives false.
                return (result == "S");
            }
        }
        #endregion BloquearAlteracaoKmOsAberta

        /// <summary>
        /// Leaves Empresa and Revenda at 0; the caller must assign them before using the lazy
        /// properties.
        /// </summary>
        public OfiParametroModulo()
        {
        }

        /// <summary>
        /// Sets the two keys that the lazy properties and ObterDadosOfiParametro query with.
        /// </summary>
        public OfiParametroModulo(int empresa, int revenda)
            : this()
        {
            Empresa = empresa;
            Revenda = revenda;
        }

        /// <summary>
        /// Hands the context to the base class, which gives DbContext to every query here; Empresa
        /// and Revenda still have to be set separately.
        /// </summary>
        public OfiParametroModulo(Infra.Interfaces.IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        public DTO.Models.Oficina.OfiParametroModel ObterDadosOfiParametro()
        {
            // The column aliases match the model's property names, so the two values map onto
            // PrazoGarantiaAberturaOs and ValorAutorizadoAberturaOs.
            string sql = @"Select PRAZO_GARANTIA_ABERTURA_OS PrazoGarantiaAberturaOs, VLR_AUTORIZADO_ABERTURA_OS ValorAutorizadoAberturaOs from OFI_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda";

            // Uses the instance Empresa and Revenda, not arguments, so the instance must be
            // initialised first.
            return DbContext.Obter<DTO.Models.Oficina.OfiParametroModel>(sql, new { Empresa, Revenda });
        }

        /// <summary>
        /// OBTEM TEXTO DA INTERN AÇÃO DA OFICINA PARA MONTAR RODAPÉ.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns>STRING (TEXTO COMPLETO)</returns>
        public string RetornaTextoOSTermoResponsabilidade(int empresa, int revenda)
        {
            var sql = "Select TEXTO_RODAPE_TERMO_RESP from OFI_PARAMETRO WHERE EMPRESA = :empresa and REVENDA = :revenda";
            // The placeholders are lowercase here, and the anonymous object's member names are
            // lowercase to match them.
            var texto = this.DbContext.ObterScalar<string>(sql, new { empresa = empresa, revenda = revenda });

            // Turns a null column into an empty string, so callers that build the footer can add
            // it without a null check.
            return texto == null ? "" : texto;
        }

        #region VerificaPaBloqOrcaSPagto - Verifica se bloqueia o Envio do Orçamento Sem Pagamento
        public bool VerificaPaBloqOrcaSPagto(int Empresa, int Revenda, char tipoServicoOS)
        {

            // Reads the main blocking flag and one flag for each service type in a single query.
            // The aliases map the columns onto OfiParametroAuxModel.
            string sql = @"SELECT BLOQUEAR_ORCAMENTO_S_PGTO BloquearOrcamentoSPagamento, "
                + "BLOQUEAR_ORCAMENTO_S_PGTO_EXT BloquearOrcamentoSPagamentoExt, "
                + "BLOQUEAR_ORCAMENTO_S_PGTO_REV BloquearOrcamentoSPagamentoRev, "
                + "BLOQUEAR_ORCAMENTO_S_PGTO_INT BloquearOrcamentoSPagamentoInt, "
                + "BLOQUEAR_ORCAMENTO_S_PGTO_GAR BloquearOrcamentoSPagamentoGar FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda";

            // The parameter names Empresa and Revenda hide the instance properties, so this object
            // carries the arguments, not the instance values.
            var parametros = DbContext.Obter<OfiParametroAuxModel>(sql, new { Empresa, Revenda });

            // A missing parameter row falls through to false, meaning no block.
            if (parametros != null)
            {

                // The main flag must be 'S' before any per-type flag is checked. A null value
                // counts as 'N'.
                if (parametros.BloquearOrcamentoSPagamento.GetValueOrDefault('N') == 'S')
                {
                    // Each check pairs one flag with one service-type code: 'E', 'R', 'I' or 'G'.
                    // For example, with the main flag 'S', the _REV flag 'S' and tipoServicoOS
                    // 'R', the result is true. With tipoServicoOS 'E' and a null _EXT flag, the
                    // result is false.
                    if (parametros.BloquearOrcamentoSPagamentoExt.GetValueOrDefault('N') == 'S' && tipoServicoOS == 'E')
                    {
                        return true;
                    }
                    if (parametros.BloquearOrcamentoSPagamentoRev.GetValueOrDefault('N') == 'S' && tipoServicoOS == 'R')
                    {
                        return true;
                    }
                    if (parametros.BloquearOrcamentoSPagamentoInt.GetValueOrDefault('N') == 'S' && tipoServicoOS == 'I')
                    {
                        return true;
                    }
                    if (parametros.BloquearOrcamentoSPagamentoGar.GetValueOrDefault('N') == 'S' && tipoServicoOS == 'G')
                    {
                        return true;
                    }
                }

            }

            // Reached when the main flag is off, no per-type flag matches, or the type code is not
            // one of the four letters.
            return false;
        }
        #endregion

        /// <summary>
        /// Métodos que vão ser extraído para uma EMPRESAMODULO quando for feita a estrutura
        /// </summary>
        #region Métodos TEMP que vão ser extraído para uma EMPRESAMODULO quando for feita a estrutura
        public IDictionary<string, object> OfiParametroDictionary(int empresa, int revenda, IDbTransaction conexao = null)
        {
            // Selects every column, so the dictionary's keys follow the table's column names and
            // not the model aliases used elsewhere.
            string SQL = "select * from OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda ";

            // The optional transaction lets callers read the row inside a unit of work they have
            // already opened.
            return DbContext.ToDictionary(SQL, new { empresa = empresa, revenda = revenda }, conexao);
        }
        #endregion
        
        /// <summary>
        /// ObterParametrosNovoContato
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="transaction"></param>
        /// <returns>Modelo com os parametros de novo contato</returns> 
        public ObterPadroesNovoContatoOficinaResult ObterPadroesNovoContatoOficina(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Loads the defaults for a new contact and for internal and external OS in one row.
            // The aliases must match the property names of ObterPadroesNovoContatoOficinaResult
            // for the mapping to work.
            string SQL = @"SELECT OP.FORMA_CONTATO FormaContato
                    ,OP.TIPO_CONTATO  TipoContato
                    ,OP.SUB_TIPO_CONTATO SubTipoContato
                    ,OP.ORIGEM_TRAFEGO   OrigemTrafego
                    ,OP.TIPO_SERVICO_AUTOSHOP TipoServicoAutoshop
                    ,TIPO_SERVICO_OSINT TipoServicoOsInterna
                    ,TIPO_SERVICO_OSEXT TipoServicoOsExterna
                    ,DES_SOLICITACAO_OSINT DesSolicitacaoOsInt
                    ,DES_SOLICITACAO_OSEXT DesSolicitacaoOsExt
                 FROM OFI_PARAMETRO OP WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda";
            // The result is null when no row exists for empresa and revenda, and callers must
            // handle that.
            return this.DbContext.Obter<ObterPadroesNovoContatoOficinaResult>(SQL, new { empresa = empresa, revenda = revenda }, transaction);
        }

        /// <summary>
        /// Obtém o código do mecânico padrão do autoshop, de acordo com um parâmetro da oficina
        /// </summary>
        public int? ObterMecanicoPadraoAutoshop(int empresa, int revenda, IDbTransaction dbTransaction = null)
        {
            // Reads only the configured default mechanic and does not look at the user. The
            // overload below uses this value as its fallback.
            string SQL = "SELECT AUTOSHOP_MECANICO_PADRAO FROM OFI_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            // The transaction is passed by name so that it binds to the transaction argument of
            // ObterScalar.
            return this.DbContext.ObterScalar<int?>(SQL, new { empresa, revenda }, transaction: dbTransaction);
        }

        /// <summary>
        /// Obtém o código do mecânico padrão do autoshop, de acordo com código do mecânico do usuário logado na aplicação
        /// </summary>
        public int? ObterMecanicoPadraoAutoshop(int empresa, int revenda, int usuario, IDbTransaction dbTransaction = null)
        {

            // First tries the mechanic linked to the user, reusing this module's DbContext and
            // transaction so both reads see the same data.
            int? codigoMecanico = new OfiMecanicoModulo(this.DbContext).MecanicoUsuario(empresa, revenda, usuario, dbTransaction);

            // Null and 0 both count as "no mechanic for the user", so the parameter default is
            // tried next.
            if ((codigoMecanico ?? 0) == 0)
            {
                codigoMecanico = ObterMecanicoPadraoAutoshop(empresa, revenda, dbTransaction);
            }

            // Only a positive code is returned. For example, a user mechanic of 0 and a parameter
            // of 15 give 15; if the parameter is null or 0 as well, the result is null.
            if ((codigoMecanico ?? 0) > 0)
            {
                return codigoMecanico;
            }

            // Also covers negative codes, which are treated the same as having no mechanic.
            return null;
        }

        public PadroesFichaSimplificadaResult ObterPadroesFichaSimplificada(int empresa, int revenda, bool validaCor = false)
        {
            // The left joins go from the default model to its family to get MARCA. If the model is
            // missing from VEI_MODELO, MARCA comes back null but the row is still returned.
            string SQL = @"select OP.FICHA_SIMPLIFICADA_MODELO Modelo,
                                OP.FICHA_SIMPLIFICADA_COMB Combustivel,
                                OP.FICHA_SIMPLIFICADA_CAT_VEI Categoria,
                                OP.FICHA_SIMPLIFICADA_COR Cor,
                                VF.MARCA
                           from OFI_PARAMETRO OP
                      left join VEI_MODELO VM on (VM.EMPRESA = OP.EMPRESA and VM.MODELO = OP.FICHA_SIMPLIFICADA_MODELO)
                      left join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                          where OP.EMPRESA = :empresa
                            and OP.REVENDA = :revenda ";

            // Reads only the parameter row; nothing set on the instance is used.
            var padroes = this.DbContext.Obter<PadroesFichaSimplificadaResult>(SQL, new { empresa = empresa, revenda = revenda });

            // Each failure uses status code 412, which marks a parameter that has not been
            // configured.
            if (padroes == null)
            {
                throw new BeltaroException($"Tabela de parâmetros de oficina não cadastrada para empresa {empresa} revenda {revenda}", null, 412);
            }

            // Model, fuel and category are always required. Color is required only when validaCor
            // is true.
            if (padroes.Modelo == null)
            {
                throw new BeltaroException("Modelo padrão para ficha de seguimento não parametrizado nos parâmetros de oficina!", null, 412);
            }

            if (padroes.Combustivel == null)
            {
                throw new BeltaroException("Combustível padrão para ficha de seguimento não parametrizado nos parâmetros de oficina!", null, 412);
            }

            if (padroes.Categoria == null)
            {
                throw new BeltaroException("Categoria de veículo padrão para ficha de seguimento não parametrizado nos parâmetros de oficina!", null, 412);
            }

            // With validaCor false, a null Cor is returned as it is.
            if (validaCor && padroes.Cor == null)
            {
                throw new BeltaroException("Cor do veículo padrão para ficha de seguimento não parametrizado nos parâmetros de oficina!", null, 412);
            }

            // These fields have no column in the query, so fixed defaults are filled in: year 0,
            // TipoVeiculo "P" and TipoPintura "S".
            padroes.AnoFabricacao = 0;
            padroes.AnoModelo = 0;
            padroes.TipoVeiculo = "P";
            padroes.TipoPintura = "S";

            return padroes;
        }

        public ParametrosOrdemServicoInclusaoServicoResult ObterParametrosOrdemServicoInclusaoServico(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The aliases map the four columns onto ParametrosOrdemServicoInclusaoServicoResult.
            string SQL = "SELECT  BLOQUEIO_ITENS BloqueioItens ,APONTAMENTO_MECANICO ApontamentoMecanico ,FORMA_CONTATO FormaContato  ,SERVICO_PATIO ServicoPatio  FROM OFI_PARAMETRO  WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            var parametros = this.DbContext.Obter<ParametrosOrdemServicoInclusaoServicoResult>(SQL, new { empresa = empresa, revenda = revenda }, transaction);

            // A missing parameter row stops including a service on the order, instead of returning
            // null to the caller.
            if (parametros == null)
            {
                throw new BeltaroException("OFI PARAMETROS Inválido");
            }

            return parametros;
        }

        public OfiAutoshopModeloFichaSimplificadaModel ObterModeloFichaSimplificada(int empresa, int revenda)
        {
            // The left outer join keeps the parameter row even when the model code does not exist
            // in VEI_MODELO; DescricaoModelo is then null.
            string SQL = @"SELECT OP.FICHA_SIMPLIFICADA_MODELO ModeloSimplificado, VM.DES_MODELO DescricaoModelo FROM OFI_PARAMETRO OP LEFT OUTER JOIN VEI_MODELO VM ON OP.EMPRESA = VM.EMPRESA AND OP.FICHA_SIMPLIFICADA_MODELO = VM.MODELO WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

            return this.DbContext.Obter<OfiAutoshopModeloFichaSimplificadaModel>(SQL, new { empresa = empresa, revenda = revenda });
        }
        
        public OfiAutoshopCorFichaSimplificadaModel ObterCorFichaSimplificada(int empresa, int revenda)
        {
            // Same pattern for color: the join matches on EMPRESA and COR, and DescricaoCor is
            // null when there is no match.
            string SQL = @"SELECT OP.FICHA_SIMPLIFICADA_COR CorSimplificada, VC.DES_COR DescricaoCor FROM OFI_PARAMETRO OP LEFT OUTER JOIN VEI_COR VC ON (OP.EMPRESA = VC.EMPRESA AND OP.FICHA_SIMPLIFICADA_COR = VC.COR) WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

            return this.DbContext.Obter<OfiAutoshopCorFichaSimplificadaModel>(SQL, new { empresa = empresa, revenda = revenda });
        }

        public SelRegistro ObterSelRegistroSelModeloVeiculo(int empresa, int revenda, int usuario, OfiAutoshopModeloFichaSimplificadaModel selecionado = null)
        {

            // With no selection passed in, the configured default model is preselected. If there
            // is no parameter row, selecionado stays null and nothing is preselected.
            if (selecionado == null)
            {
                selecionado = ObterModeloFichaSimplificada(empresa, revenda);
            }

            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Modelo";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            // The UNION adds a blank-key row labelled '-- SELECIONE --' to the active models of
            // this empresa, which is written straight into the SQL text. Inactive models, where
            // INATIVO is 'S', are left out.
            selRegistro.fCommandText = "SELECT '' MODELO, '-- SELECIONE --' DES_MODELO FROM GER_DBVERSAO UNION  "
                                     + $"select MODELO, DES_MODELO from VEI_MODELO   where COALESCE(INATIVO, 'N') <> 'S' AND EMPRESA = {empresa } order by DES_MODELO";
            selRegistro.Colunas = new string[] { "Modelo", "Descricao" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            // The preselected key is the default model code, or an empty string, which matches the
            // blank placeholder row.
            selRegistro.fSelecionados = selecionado != null ? selecionado.ModeloSimplificado : "";
            selRegistro.fCampoDescricao = "Descricao";

            // Runs the configured command, so every property above must be set before this call.
            selRegistro.execute();

            return selRegistro;
        }

        public SelRegistro ObterSelRegistroSelCorVeiculo(int empresa, int revenda, OfiAutoshopCorFichaSimplificadaModel selecionado = null)
        {

            if (selecionado == null)
            {
                selecionado = ObterCorFichaSimplificada(empresa, revenda);
            }

            // Color selection is delegated to VeiCorModulo. The preselected code is written
            // through the BuscaSelRegistro cast on the next line before the list is built.
            VeiCorModulo veiCorModulo = new VeiCorModulo() { Empresa = empresa };
            ((BuscaSelRegistro)veiCorModulo).Selecionados = (selecionado != null ? selecionado.CorSimplificada : "");

            // The module is passed to its own method along with three flags, and its result is
            // returned as it is.
            return veiCorModulo.SelRegistroVeiCor(veiCorModulo, false, false, true);
        }

        public OfiAutoshopTipoCombustivelModel ObterTipoCombustivelAutoshop(int empresa, int revenda)
        {
            // The join on VEI_COMBUSTIVEL matches on the fuel code only, with no EMPRESA
            // condition, unlike the model, color and category lookups.
            string SQL = @"SELECT OP.FICHA_SIMPLIFICADA_COMB TipoCombustivel, V.DES_COMBUSTIVEL DescricaoCombustivel FROM OFI_PARAMETRO OP LEFT OUTER JOIN VEI_COMBUSTIVEL V ON OP.FICHA_SIMPLIFICADA_COMB = V.COMBUSTIVEL WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

            return this.DbContext.Obter<OfiAutoshopTipoCombustivelModel>(SQL, new { empresa = empresa, revenda = revenda });
        }

        public SelRegistro ObterSelRegistroSelTipoCombustivel(int empresa, int revenda, int usuario, OfiAutoshopTipoCombustivelModel selecionado = null)
        {

            if (selecionado == null)
            {
                selecionado = ObterTipoCombustivelAutoshop(empresa, revenda);
            }

            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Tipo";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            // Same blank '-- SELECIONE --' first row as the model list; the fuels are ordered by
            // code, not by description.
            selRegistro.fCommandText = "select '' COMBUSTIVEL, '-- SELECIONE --' DES_COMBUSTIVEL from GER_DBVERSAO UNION  "
                                     + "select COMBUSTIVEL, DES_COMBUSTIVEL from VEI_COMBUSTIVEL   order by COMBUSTIVEL";
            selRegistro.Colunas = new string[] { "Tipo", "Descricao" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            // The configured fuel code is turned into text to match the list key; with no
            // parameter row, an empty string is used.
            selRegistro.fSelecionados = selecionado != null ? selecionado.TipoCombustivel.ToString() : "";
            selRegistro.fCampoDescricao = "Descricao";

            selRegistro.execute();

            return selRegistro;
        }

        public OfiAutoshopCategoriaVeiculoModel ObterCategoriaVeiculoAutoshop(int empresa, int revenda)
        {
            // Joins the default category on EMPRESA and CATEGORIA_VEICULO, so DescricaoCategoria
            // is null when no match exists.
            string SQL = @"SELECT OP.FICHA_SIMPLIFICADA_CAT_VEI CategoriaVeiculo, V.DES_CATEGORIA_VEICULO DescricaoCategoria FROM OFI_PARAMETRO OP LEFT OUTER JOIN VEI_CATEGORIA_VEICULO V ON OP.EMPRESA = V.EMPRESA AND OP.FICHA_SIMPLIFICADA_CAT_VEI = V.CATEGORIA_VEICULO WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

            return this.DbContext.Obter<OfiAutoshopCategoriaVeiculoModel>(SQL, new { empresa = empresa, revenda = revenda });
        }

        public SelRegistro ObterSelRegistroSelCategoriaVeiculo(int empresa, int revenda, int usuario, OfiAutoshopCategoriaVeiculoModel selecionado = null)
        {

            if (selecionado == null)
            {
                selecionado = ObterCategoriaVeiculoAutoshop(empresa, revenda);
            }

            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Categoria";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            // Unlike the model and fuel lists, there is no blank placeholder row here. Categories
            // where INATIVO_CONSULTAS is 'S' are left out, and empresa is written straight into
            // the SQL text.
            selRegistro.fCommandText = $"SELECT CATEGORIA_VEICULO, DES_CATEGORIA_VEICULO from VEI_CATEGORIA_VEICULO " +
                                                          $" where COALESCE(INATIVO_CONSULTAS, 'N') <> 'S' AND EMPRESA = {empresa} order by CATEGORIA_VEICULO";
            selRegistro.Colunas = new string[] { "Categoria", "Descricao" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            // Preselects the configured category code as text, or an empty string when there is no
            // parameter row.
            selRegistro.fSelecionados = selecionado != null ? selecionado.CategoriaVeiculo.ToString() : "";
            selRegistro.fCampoDescricao = "Descricao";

            selRegistro.execute();

            return selRegistro;
        }

        public string ObterUrlTopmotive(int empresa, int revenda)
        {
            // Reads GER_REVENDA, not OFI_PARAMETRO, using the same empresa and revenda keys.
            string SQL = @"SELECT URL_TOPMOTIVE FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return this.DbContext.ExecuteScalar<string>(SQL, new { empresa = empresa, revenda = revenda });
        }
        public char ObterParametroSubirAprovacoes(int empresa, int revenda)
        {
            // COALESCE turns a null column into 'N', so an unset parameter reads as "no".
            string SQL = @"SELECT COALESCE(SUBIR_APROVACOES, 'N') FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The value is returned as a raw character. Callers compare it with 'S' themselves.
            return this.DbContext.ExecuteScalar<char>(SQL, new { empresa = empresa, revenda = revenda });
        }
    }
}
