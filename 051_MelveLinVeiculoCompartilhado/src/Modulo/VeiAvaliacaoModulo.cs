/*
 * Looks up vehicle appraisal rows in VEI_AVALIACAO by ficha, client, plate, chassis, proposta or
 * key, and records links and unlinks between an appraisal and a ficha through VEI_AVALIACAO_FICHA.
 * Several searches are built by string formatting: SQL_BUSCA_AVALIACAO takes the numbered
 * placeholders, an optional join fragment fills {3}, and further "and" fragments are appended
 * after its where clause. ConfirmaSelecao(model) is the write path: it runs the proposta check
 * overload, checks expiry for non-"D" types, posts the link row and, for "D" or null types,
 * records a providência and an activity. DesvincularAvaliacoes drives that path once per appraisal
 * linked to a ficha, with Tipo "D". Queries run either through Conexao.GetInstance() with values
 * written into the SQL text or through the inherited DbContext with named parameters.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Veiculos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;


namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Module class; the only state it holds is the DbContext that BaseModulo receives from the
    /// constructor. Methods that use Conexao.GetInstance() do not go through that context, so a
    /// context or transaction passed in only affects the DbContext-based queries.
    /// </summary>
    public class VeiAvaliacaoModulo : BaseModulo, IVeiAvaliacaoModulo
    {
        #region [ CONSTANTES ]
        /// <summary>
        /// Activity code written to the activity and passed to IncluirProvidencia when a link is
        /// recorded, that is, when Tipo is null in ConfirmaSelecao.
        /// </summary>
        private const string VincularAvaliacao = "LAF";
        /// <summary>
        /// Activity code used in place of VincularAvaliacao when Tipo is "D", for both the
        /// providência and the activity.
        /// </summary>
        private const string DesvinculaAvaliacao = "UAF";

        #region [ SQL ]

        private const string SQL_VEI_AVALIACAO =
            @" select EMPRESA,
                                                   AVALIACAO,
                                                   AVALIADOR,
                                                   DTA_AVALIACAO DtaAvaliacao,
                                                   DTA_VALIDADE DataValidade,
                                                   VEICULO_PRETENDIDO VeiculoPretendido,
                                                   CHASSI,
                                                   COMBUSTIVEL,
                                                   KILOMETRAGEM,
                                                   PLACA,
                                                   VEICULO,
                                                   MODELO,
                                                   PORTAS,
                                                   ANO_MODELO AnoModelo,
                                                   RENAVAM,
                                                   ANO_FABRICACAO AnoFabricacao,
                                                   MARCA,
                                                   RECIBO_TRANS ReciboTrans,
                                                   IPVA_PAGO IpvaPago,
                                                   CLIENTE,
                                                   COR,
                                                   VAL_MERCADO ValMercado,
                                                   VAL_AVALIACAO ValAvaliacao,
                                                   ALARME,
                                                   SOM,
                                                   DTA_VENCIMENTO_IPVA DtaVencimentoIpva,
                                                   VAL_IPVA ValIpva,
                                                   VAL_MULTAS ValMultas,
                                                   ANO_IPVA AnoIpva,
                                                   LICENCIAMENTO_PAGO LicenciamentoPago,
                                                   NOTA,
                                                   OPCIONAIS,
                                                   EMPRESA_VENDEDOR EmpresaVendedor,
                                                   REVENDA_VENDEDOR RevendaVendedor,
                                                   VENDEDOR,
                                                   SITUACAO,
                                                   DTA_AQUISICAO DtaAquisicao,
                                                   VERSAO,
                                                   ELEGIVEL_RENAULT ElegivelRenault,
                                                   TIPO_INTERESSE TipoInteresse,
                                                   VAL_BASE_CLIENTE ValBaseCliente,
                                                   ID_TIPO_VEICULO IdTipoVeiculo,
                                                   CILINDRADA,
                                                   POTENCIA_MOTOR PotenciaMotor,
                                                   MODELO_WEBMOTORS ModeloWebmotors,
                                                   VERSAO_WEBMOTORS VersaoWebmotors,
                                                   FOTO_CONSULTA_MULTAS FotoConsultaMultas,
                                                   VAL_PRIMEIRA_AVALIACAO ValPrimeiraAvaliacao,
                                                   USUARIO_APROVADOR UsuarioAprovador,
                                                   PROPRIETARIO,
                                                   ID_VMOTORS IdVmotors,
                                                   VERSAO_ICARROS VersaoIcarros,
                                                   PRECO_MIN_ICARROS_BRASIL PrecoMinIcarrosBrasil,
                                                   PRECO_MAX_ICARROS_BRASIL PrecoMaxIcarrosBrasil,
                                                   PRECO_MED_ICARROS_BRASIL PrecoMedIcarrosBrasil,
                                                   PRECO_MIN_ICARROS_UF PrecoMinIcarrosUf,
                                                   PRECO_MAX_ICARROS_UF PrecoMaxIcarrosUf,
                                                   PRECO_MED_ICARROS_UF PrecoMedIcarrosUf,
                                                   CODIGO_FILTRO_TIPO CodigoFiltroTipo,
                                                   VALOR_VENDA ValorVenda,
                                                   ASSINATURA,
                                                   DEPARTAMENTO,
                                                   REVENDA_DEPARTAMENTO RevendaDepartamento,
                                                   CATEGORIA_VEICULO CategoriaVeiculo,
                                                   COD_FIPE CodFipe,
                                                   CHAVE_RESERVA ChaveReserva,
                                                   DTA_FIM_GARANTIA DtaFimGarantia,
                                                   POSSUI_TODOS_MANUAIS PossuiTodosManuais,
                                                   FEZ_TODAS_REVISOES FezTodasRevisoes,
                                                   VEICULO_ALIENADO VeiculoAlienado,
                                                   AVALIACAO_ACEITA AvaliacaoAceita,
                                                   VEICULO_REPASSE VeiculoRepasse,
                                                   MOTIVO_NAO_ACEITE MotivoNaoAceite,
                                                   REVENDA_MOTIVO_NAO_ACEITE RevendaMotivoNaoAceite,
                                                   AVALIACAO_SELROZO AvaliacaoSelrozo,
                                                   ORIGEM_VEICULO OrigemVeiculo,
                                                   PROPOSITO_AVALIACAO PropositoAvaliacao,
                                                   COD_FIPE_SELROZO CodFipeSelrozo";

        /// <summary>
        /// Shared appraisal search. {0} is the empresa, {1} the revenda used both in the TIPO
        /// subquery and in the TAV join, {2} the ficha for the TIPO subquery, and {3} extra join
        /// text, empty or SQL_AVALIACAO_FICHA. The final where keeps only rows whose joined TAV
        /// version is the highest VERSAO_MODELO for that FIPE code and revenda. Because that test
        /// is on the left-joined TAV, an appraisal with no matching version row gives a null there
        /// and is left out. AvaliacaoSelrozo falls back to the appraisal number as text when its
        /// own column is null.
        /// </summary>
        private const string SQL_BUSCA_AVALIACAO =
            @"select VA.AVALIACAO as Avaliacao,
                                                    VA.PLACA as Placa,
                                                    VA.VEICULO as Veiculo,
                                                    VA.COMBUSTIVEL as Combustivel,
                                                    VA.ANO_FABRICACAO as AnoFabricacao,
                                                    VA.ANO_MODELO as AnoModelo,
                                                    VA.VAL_AVALIACAO as ValAvaliacao,
                                                    VA.VAL_BASE_CLIENTE as ValBaseCliente,
                                                    VA.KILOMETRAGEM as Kilometragem,
                                                    TAM.CODIGO_MODELO as Modelo,
                                                    TAM.NOME_MODELO as DesModelo,
                                                    TAMA.NOME_MARCA as Marca,
                                                    VA.DTA_AVALIACAO as DtaAvaliacao,
                                                    VA.DTA_VALIDADE DataValidade,
                                                    COALESCE(VA.AVALIACAO_SELROZO, cast(VA.AVALIACAO as VARCHAR(10))) as AvaliacaoSelrozo,
                                                    (select VAF.TIPO
                                                       from VEI_AVALIACAO_FICHA VAF
                                                      where VAF.EMPRESA = VA.EMPRESA
                                                        and VAF.REVENDA = {1}
                                                        and VAF.FICHA = {2}
                                                        and VAF.AVALIACAO = VA.AVALIACAO) as TIPO
                                               from VEI_AVALIACAO VA
                                                    left join TOY_AUTOMAKER_VERSOES TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.REVENDA = {1} and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))
                                                    left join TOY_AUTOMAKER_MODELOS TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)
                                                    left join TOY_AUTOMAKER_MARCAS TAMA on (TAMA.EMPRESA = TAV.EMPRESA and TAMA.REVENDA = TAV.REVENDA and TAMA.CODIGO_MARCA = TAV.CODIGO_MARCA)
                                                    {3}
                                              where VA.EMPRESA = {0}
                                                and TAV.VERSAO_MODELO in (SELECT MAX(TAV2.VERSAO_MODELO)
                                                                                FROM TOY_AUTOMAKER_VERSOES TAV2
                                                                               WHERE TAV2.EMPRESA = TAV.EMPRESA
                                                                                 AND TAV2.CODIGO_FIPE_VERSAO = TAV.CODIGO_FIPE_VERSAO
                                                                                 AND TAV2.REVENDA = TAV.REVENDA)";

        private const string SQL_AVALIACAO_DESVINCULADA =
            @" and not exists (select 1 EXISTE
                                                                       from VEI_AVALIACAO_FICHA VAF2
                                                                      where VAF2.EMPRESA = VA.EMPRESA
                                                                        and VAF2.AVALIACAO = VA.AVALIACAO
                                                                        and VAF2.TIPO = 'A')";

        /// <summary>
        /// Appended after the where clause to drop appraisals that have any link row not of type
        /// 'D', in any revenda or ficha. The explicit "is null" test is needed because TIPO
        /// &lt;&gt; 'D' is unknown for a null TIPO, so without it null-typed links would not count
        /// as live. Appraisals whose links are all 'D' stay in the result.
        /// </summary>
        private const string SQL_DESCONSIDERAR_VINCULADAS =
            @" and not exists (select 1 EXISTE
                                                                       from VEI_AVALIACAO_FICHA VAF
                                                                      where VAF.EMPRESA = VA.EMPRESA
                                                                        and VAF.AVALIACAO = VA.AVALIACAO
                                                                        and (VAF.TIPO <> 'D' or VAF.TIPO is null))";

        /// <summary>
        /// Join fragment placed into {3} of SQL_BUSCA_AVALIACAO. {0} is the revenda and {1} the
        /// ficha; it is formatted on its own first, so its placeholders never clash with the outer
        /// ones. Being an inner join, it keeps only appraisals with a live link (type other than
        /// 'D', or null) to that ficha.
        /// </summary>
        private const string SQL_AVALIACAO_FICHA =
            @"  inner join VEI_AVALIACAO_FICHA VAF on (VA.EMPRESA = VAF.EMPRESA
                                                                                  and VA.AVALIACAO = VAF.AVALIACAO
                                                                                  and VAF.REVENDA = {0}
                                                                                  and VAF.FICHA = {1}
                                                                                  and (VAF.TIPO <> 'D' or VAF.TIPO is null))";

        /// <summary>
        /// Plate filter written straight into the SQL text inside quotes; callers uppercase the
        /// plate and double any single quote before formatting.
        /// </summary>
        private const string SQL_AVALIACAO_CLIENTE_PLACA = " and VA.PLACA = '{0}'";
        #endregion
        #endregion

        #region [ CONSTRUTORES ]

        /// <summary>
        /// The optional context goes to BaseModulo unchanged; with the default null, whatever
        /// BaseModulo does for null applies.
        /// </summary>
        public VeiAvaliacaoModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext)
        {
        }
        #endregion

        #region [ DATA\CLOSE ]
        /// <summary>
        /// Returns the appraisals with a live link to the given ficha in the given revenda.
        /// DesvincularAvaliacoes uses this list to decide which appraisals to unlink.
        /// </summary>
        public List<VeiAvaliacaoSimplificadoModel> BuscaAvaliacaoFicha(int empresa, int revenda, long ficha)
        {
            // The join fragment is formatted first and its finished text goes into {3}. With
            // empresa 1, revenda 2 and ficha 300, the join reads VAF.REVENDA = 2 and VAF.FICHA =
            // 300, and the TIPO subquery looks up the same ficha, so each row carries its link
            // type.
            var sql = string.Format(SQL_BUSCA_AVALIACAO, empresa, revenda, ficha, string.Format(SQL_AVALIACAO_FICHA, revenda, ficha));
            return Conexao.GetInstance().ObterLista<VeiAvaliacaoSimplificadoModel>(sql);
        }

        /// <summary>
        /// Lists every appraisal of a client in the empresa, with the evaluator's name from
        /// GER_USUARIO and AP set to 'S' when AVALIADOR has a value, 'N' otherwise. TIPO is always
        /// an empty string here.
        /// </summary>
        public List<VeiAvaliacaoSimplificadoModel> ConsultaCliente(int Empresa, int Cliente)
        {

            // The TAV join has no revenda or latest-version condition, so one appraisal can match
            // a version row per revenda; distinct folds only rows that come out identical. The
            // literal 0 before {Cliente} is written into the text: Cliente 42 yields 042, which
            // the database reads as the number 42.
            var sql = $@" select distinct VA.AVALIACAO as Avaliacao,
                                    VA.PLACA as Placa,
                                    VA.VEICULO as Veiculo,
                                    VA.COMBUSTIVEL as Combustivel,
                                    VA.ANO_FABRICACAO as AnoFabricacao,
                                    VA.ANO_MODELO as AnoModelo,
                                    VA.VAL_AVALIACAO as ValAvaliacao,
                                    VA.VAL_BASE_CLIENTE as ValBaseCliente,
                                    VA.KILOMETRAGEM as Kilometragem,
                                    TAM.CODIGO_MODELO as Modelo,
                                    TAM.NOME_MODELO as DesModelo,
                                    TAMA.NOME_MARCA as Marca,
                                    VA.DTA_AVALIACAO as DtaAvaliacao,
                                    VA.DTA_VALIDADE DataValidade,
                                    COALESCE(VA.AVALIACAO_SELROZO, cast(VA.AVALIACAO as VARCHAR(10))) as AvaliacaoSelrozo,
                                    '' as TIPO,
                                    (select NOME FROM GER_USUARIO where USUARIO = VA.AVALIADOR) Avaliador,                                    
                                    CASE
								        WHEN VA.AVALIADOR is not null then 'S'
								        ELSE 'N'
							       END AP
                               from VEI_AVALIACAO VA
                                    left join TOY_AUTOMAKER_VERSOES TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))
                                    left join TOY_AUTOMAKER_MODELOS TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)
                                    left join TOY_AUTOMAKER_MARCAS TAMA on (TAMA.EMPRESA = TAV.EMPRESA and TAMA.REVENDA = TAV.REVENDA and TAMA.CODIGO_MARCA = TAV.CODIGO_MARCA)
                             where VA.EMPRESA = {Empresa}
                               and VA.CLIENTE = 0{Cliente}";

            // The SQL is run through Conexao.GetInstance() rather than the instance DbContext.
            return Conexao.GetInstance().ObterLista<VeiAvaliacaoSimplificadoModel>(sql);
        }

        /// <summary>
        /// Plate search for appraisals that are free to link. When none is free, it checks whether
        /// the newest appraisal with that plate is already tied to a ficha and raises an error
        /// naming that ficha. Otherwise it returns the empty list.
        /// </summary>
        public List<VeiAvaliacaoSimplificadoModel> BuscaAvaliacao(int empresa, int revenda, string placa)
        {
            // {2} is 0 and {3} is empty, so there is no ficha join and the TIPO subquery looks for
            // ficha 0. The plate fragment and SQL_DESCONSIDERAR_VINCULADAS follow the closing
            // parenthesis of the version subquery, so they join the outer where. A plate abc1d23
            // is matched as ABC1D23, and O'X is written as O''X inside the literal.
            var sql = string.Format(SQL_BUSCA_AVALIACAO, empresa, revenda, 0, "") + string.Format(SQL_AVALIACAO_CLIENTE_PLACA, placa.ToUpper().Replace("'", "''")) + SQL_DESCONSIDERAR_VINCULADAS;

            List<VeiAvaliacaoSimplificadoModel> listaRetorno = Conexao.GetInstance().ObterLista<VeiAvaliacaoSimplificadoModel>(sql);
            // The second lookup only runs when no free appraisal was found; a non-empty list is
            // returned as is.
            if (!listaRetorno.Any())
            {
                // Testa se possui alguma avaliação com essa placa
                sql = string.Format(SQL_BUSCA_AVALIACAO, empresa, revenda, 0, "") + string.Format(SQL_AVALIACAO_CLIENTE_PLACA, placa.ToUpper().Replace("'", "''")) + " order by VA.AVALIACAO desc ";
                // Same search without the link filter, ordered so the highest appraisal number
                // comes first; only a single row is read.
                var av = Conexao.GetInstance().Obter<VeiAvaliacaoSimplificadoModel>(sql);
                // With no appraisal at all for the plate, av is null and the empty list is
                // returned without error.
                if (av != null)
                {
                    //Verifica se tem alguma ficha vinculada
                    sql = $@"select VAF.FICHA
                                      from VEI_AVALIACAO_FICHA VAF
                                     where VAF.EMPRESA = {empresa}
                                       and VAF.AVALIACAO = {av.Avaliacao}
                                       and (VAF.TIPO <> 'D' or VAF.TIPO is null) ";

                    // Looks for any live link (type other than 'D', or null) of that appraisal in
                    // any revenda, reading the ficha number as a long.
                    var ficha = Conexao.GetInstance().GetScalar<long>(sql);
                    // Only a positive ficha number raises the error; otherwise the method falls
                    // through and returns the empty list.
                    if (ficha > 0)
                    {
                        // BeltaroException carries the appraisal number, the uppercased plate and
                        // the ficha, so the caller can show which ficha holds the vehicle.
                        throw new BeltaroException($"Avaliação [{av.Avaliacao}] do veículo placa [{placa.ToUpper()}] já vinculada na ficha [{ficha}]. ");
                    }
                }

            }
            // Either the free appraisals, or an empty list when the newest appraisal with that
            // plate has no live link.
            return listaRetorno;
        }

        /// <summary>
        /// Lists all appraisals for a plate in the empresa, newest number first, and fills in the
        /// client of the newest one together with that client's name.
        /// </summary>
        public ConsultaPlacaModel ConsultaPlaca(int Empresa, string Placa)
        {
            // The result starts with an empty list, so a caller gets a non-null list even before
            // the query runs.
            ConsultaPlacaModel cons = new ConsultaPlacaModel();
            cons.Avaliacao = new List<ConsultaAvaliacaoPlacaModel>();
            // Unlike the other searches, the plate goes in as the bound parameter :placa, so it
            // needs no quote doubling; the empresa is still written into the text. The TAV join
            // has no revenda condition, and distinct folds only identical rows.
            var sql = $@" select distinct VA.AVALIACAO as Avaliacao,
                                    VA.PLACA as Placa,
                                    VA.VEICULO as Veiculo,
                                    VA.COMBUSTIVEL as Combustivel,
                                    VA.ANO_FABRICACAO as AnoFabricacao,
                                    VA.ANO_MODELO as AnoModelo,
                                    VA.VAL_AVALIACAO as ValAvaliacao,
                                    VA.VAL_BASE_CLIENTE as ValBaseCliente,
                                    VA.KILOMETRAGEM as Kilometragem,
                                    TAM.CODIGO_MODELO as Modelo,
                                    TAM.NOME_MODELO as DesModelo,
                                    TAMA.NOME_MARCA as Marca,
                                    VA.DTA_AVALIACAO as DtaAvaliacao,
                                    VA.DTA_VALIDADE DataValidade,
                                    COALESCE(VA.AVALIACAO_SELROZO, cast(VA.AVALIACAO as VARCHAR(10))) as AvaliacaoSelrozo,
                                    '' as TIPO,
                                    VA.CLIENTE
                               from VEI_AVALIACAO VA
                                    left join TOY_AUTOMAKER_VERSOES TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))
                                    left join TOY_AUTOMAKER_MODELOS TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)
                                    left join TOY_AUTOMAKER_MARCAS TAMA on (TAMA.EMPRESA = TAV.EMPRESA and TAMA.REVENDA = TAV.REVENDA and TAMA.CODIGO_MARCA = TAV.CODIGO_MARCA)
                             where VA.EMPRESA = {Empresa}
                               and VA.PLACA = :placa
                             order by VA.AVALIACAO desc";

            // The plate is uppercased before binding, so a match needs the stored plate to be
            // uppercase as well.
            cons.Avaliacao = DbContext.ObterLista<ConsultaAvaliacaoPlacaModel>(sql, new { placa = Placa.ToUpper() });
            // The null and count checks guard against both a missing and an empty list; in either
            // case ConsultaCliente and NomeCliente keep their default values.
            if (cons.Avaliacao != null && cons.Avaliacao.Count > 0)
            {
                // The first row is the highest appraisal number because of the order by, so its
                // client is taken as the one for the plate.
                cons.ConsultaCliente = cons.Avaliacao[0].Cliente;
                // The client name comes from FatClienteModulo; its result is read without a null
                // check.
                FatClienteSeleciona fatCliente = new FatClienteModulo().GetNomeCliente(cons.ConsultaCliente);
                cons.NomeCliente = fatCliente.Nome;
            }

            return cons;
        }

        /// <summary>
        /// Links or unlinks an appraisal to a ficha. The order matters: both checks run before
        /// PostVeiAvaliacaoFicha, so a failed check throws before the link row is written and
        /// before any providência or activity is recorded.
        /// </summary>
        public void ConfirmaSelecao(VeiAvaliacaoFichaModel veiAvaliacaoFicha)
        {
            // The proposta check runs for links and unlinks alike; when the parameter is on and
            // the appraisal belongs to an open proposta, an exception stops everything that
            // follows.
            ConfirmaSelecao(veiAvaliacaoFicha.Empresa, veiAvaliacaoFicha.Revenda, veiAvaliacaoFicha.Avaliacao);

            // Validar Vencimento da avaliação
            if (string.IsNullOrEmpty(veiAvaliacaoFicha.Tipo) || veiAvaliacaoFicha.Tipo != "D")
            {
                // The expiry check runs for every Tipo except "D": null, empty and any other value
                // are all validated, since the two tests together reduce to Tipo != "D". Unlinking
                // an expired appraisal is therefore allowed.
                var sql = $@"select VA.DTA_VALIDADE dataValidade
                                         from VEI_AVALIACAO VA
                                        where VA.EMPRESA = {veiAvaliacaoFicha.Empresa}
                                          and VA.AVALIACAO = {veiAvaliacaoFicha.Avaliacao} ";

                // The validity is read as a DateTime through Conexao.GetInstance(), keeping its
                // time of day.
                var dataValidade = Conexao.GetInstance().GetScalar<DateTime>(sql);
                // The comparison includes the time: a validity stamped at midnight of the current
                // day already counts as expired once that day has begun. ObterDtaValidade, by
                // contrast, drops the time.
                if (dataValidade < DateTime.Now)
                {
                    // Message shows the appraisal number and the validity with date and time.
                    throw new BeltaroException($"Avaliação [{veiAvaliacaoFicha.Avaliacao}] com validade Expirada [{dataValidade.ToString("dd/MM/yyyy HH:mm:ss")}]. ");
                }
            }

            // The link row is written only after both checks have passed, through a new
            // VeiAvaliacaoFichaModulo built with a null context.
            new VeiAvaliacaoFichaModulo(null).PostVeiAvaliacaoFicha(veiAvaliacaoFicha);

            // Providência de vinculação / desvinculação
            if (veiAvaliacaoFicha.Tipo == "D" || veiAvaliacaoFicha.Tipo == null)
            {
                // A providência and an activity are recorded only when Tipo is "D" or null. Any
                // other value, including an empty string, writes the link row alone. The
                // providência text and the activity code both follow the same "D" test.
                var cacProvidenciaModulo = new CacProvidenciaModulo();
                // The returned code is stored in the activity's Providencia field, which ties the
                // two records together; FormaContato is passed in two argument positions.
                int codigoProvidencia = cacProvidenciaModulo.IncluirProvidencia(
                    veiAvaliacaoFicha.Empresa,
                    veiAvaliacaoFicha.Revenda,
                    veiAvaliacaoFicha.Contato,
                    veiAvaliacaoFicha.CodigoUsuario,
                    -1,
                    veiAvaliacaoFicha.FormaContato,
                    veiAvaliacaoFicha.FormaContato,
                    veiAvaliacaoFicha.Tipo == "D" ? "Avaliação desvinculada" : "Avaliacao vinculada",
                    null,
                    -1,
                    false,
                    veiAvaliacaoFicha.Tipo == "D" ? DesvinculaAvaliacao : VincularAvaliacao,
                    "S",
                    "N",
                    "M");

                // Activity with status "R", stamped with the current time, no scheduled or
                // completed contact dates, and pointing to the ficha, the appraisal and the
                // providência just created.
                var atividade = new CacAtividadeModel
                {
                    Empresa = veiAvaliacaoFicha.Empresa,
                    Revenda = veiAvaliacaoFicha.Revenda,
                    Contato = veiAvaliacaoFicha.Contato,
                    Ficha = veiAvaliacaoFicha.Ficha,
                    Atividade = veiAvaliacaoFicha.Tipo == "D" ? DesvinculaAvaliacao : VincularAvaliacao,
                    Status = "R",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = null,
                    DtaContatoRealizado = null,
                    Observacao = "",
                    Integrado = "N",
                    Providencia = codigoProvidencia,
                    Avaliacao = veiAvaliacaoFicha.Avaliacao
                };

                // The activity is written last, after the link row and the providência.
                CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();
                cacAtividadeModulo.PostCacAtividade(atividade);
            }
        }

        /// <summary>
        /// Blocks an appraisal that is tied to a proposta in situation 0, 1, 2, 5, 7 or 9, but only
        /// when VeiParametroModulo.RetornaAvalicao is true for the empresa and revenda. Revenda is
        /// used only for that parameter lookup, so propostas in any revenda of the empresa count.
        /// Returns normally when nothing blocks.
        /// </summary>
        public void ConfirmaSelecao(int Empresa, int Revenda, int Avaliacao, int DesconciderarProposta = 0)
        {
            if (new VeiParametroModulo().RetornaAvalicao(Empresa, Revenda))
            {
                // aux gathers the proposta numbers between angle brackets for the error message.
                string aux = "<";
                // Empresa and Avaliacao are written into the SQL text as numbers, and the query is
                // run through Conexao.GetInstance().
                string sql = @"
                     select VAP.PROPOSTA
                        from VEI_AVALIACAO_PROPOSTA VAP
                  inner join VEI_PROPOSTA VP on (VP.EMPRESA = VAP.EMPRESA and 
                                                VP.REVENDA = VAP.REVENDA and 
                                                VP.PROPOSTA = VAP.PROPOSTA) 
                       where VAP.EMPRESA = " + Empresa.ToString() + @"
                         and VAP.AVALIACAO = " + Avaliacao.ToString() + @"
                         and VP.SITUACAO IN( '0', '1', '2', '5', '7', '9') ";

                // A positive DesconciderarProposta leaves that one proposta out of the check; with
                // the default 0 every proposta counts.
                if (DesconciderarProposta > 0)
                {
                    sql += $" and  VP.PROPOSTA <> {DesconciderarProposta} ";
                }
                // Only the first table of the returned data set is read.
                DataTable _table = Conexao.GetInstance().GetData(sql).Tables[0];
                if (_table.Rows.Count > 0)
                {
                    foreach (DataRow dr in _table.Rows)
                    {
                        // With propostas 12 and 15, aux becomes "<12, 15, " before it is passed to
                        // FiltroVirgula.
                        aux = aux + dr["PROPOSTA"].ToString() + ", ";
                    }
                    // aux goes through FiltroVirgula; only if the result still differs from the
                    // opening "<" is the closing bracket added and the exception thrown.
                    aux = aux.FiltroVirgula();
                    if (aux != "<")
                    {
                        aux = aux + ">";
                        // A plain Exception is thrown here, not BeltaroException.
                        throw new Exception(string.Format("Avaliação já está vinculada a(s) Proposta(s) {0}.", aux));
                    }
                }
            }
        }

        /// <summary>
        /// Unlinks every appraisal that has a live link to the ficha. It first resolves the ficha's
        /// main contact and any missing user or contact channel, then sends each appraisal through
        /// ConfirmaSelecao with Tipo "D".
        /// </summary>
        public void DesvincularAvaliacoes(int Empresa, int Revenda, long Ficha, int Usuario = -1, int FormaContato = 0)
        {
            try
            {
                // The contact is fetched once and reused for every appraisal in the loop.
                long Contato = new CacFichaModulo().ObterContatoPrincipal(Empresa, Revenda, Ficha);

                // The defaults -1 and 0 ask for a lookup. Each value is replaced on its own, so
                // Usuario 7 with FormaContato 0 keeps user 7 and takes only the channel from the
                // contact.
                if (Usuario < 0 || FormaContato <= 0)
                {
                    int atendente;
                    int formaContato;
                    // ObterUsuarioFormaContato returns the attendant and the channel through out
                    // parameters, and only the missing one is used.
                    new CacContatoModulo().ObterUsuarioFormaContato(Empresa, Revenda, Contato, out atendente, out formaContato);

                    if (Usuario < 0)
                    {
                        Usuario = atendente;
                    }

                    if (FormaContato <= 0)
                    {
                        FormaContato = formaContato;
                    }
                }

                // BuscaAvaliacaoFicha returns only live links, so appraisals already unlinked are
                // skipped. Each pass runs the proposta check, writes the "D" row, and records a
                // providência and an activity. When one pass throws, the loop stops and the passes
                // already done stay written.
                foreach (VeiAvaliacaoSimplificadoModel itemVinc in BuscaAvaliacaoFicha(Empresa, Revenda, Ficha))
                {
                    // A fresh model for each appraisal; the ficha, contact, user and channel are
                    // the same on every pass.
                    VeiAvaliacaoFichaModel veiAvaliacaoFicha = new VeiAvaliacaoFichaModel();
                    veiAvaliacaoFicha.CodigoUsuario = Usuario;
                    veiAvaliacaoFicha.Empresa = Empresa;
                    veiAvaliacaoFicha.Revenda = Revenda;
                    veiAvaliacaoFicha.Contato = Contato;
                    veiAvaliacaoFicha.Ficha = Ficha;
                    veiAvaliacaoFicha.Avaliacao = itemVinc.Avaliacao;
                    // "D" takes the unlink path in ConfirmaSelecao: the expiry check is skipped
                    // and the unlink code is used for the providência and the activity.
                    veiAvaliacaoFicha.Tipo = "D";
                    veiAvaliacaoFicha.FormaContato = FormaContato;

                    ConfirmaSelecao(veiAvaliacaoFicha);
                }
            }
            catch (Exception ex)
            {
                // The inner exception is flattened to its message. The original type and stack
                // trace are lost, including those of BeltaroException.
                throw new Exception("Falha ao desvincular avaliações. " + ex.Message);
            }

        }

        /// <summary>
        /// Returns only the date part of the validity: a validity at 18:30 comes back as 00:00 of
        /// the same day.
        /// </summary>
        public DateTime ObterDtaValidade(int Empresa, int Avaliacao)
        {
            // Empresa and Avaliacao are written into the SQL text as numbers.
            var sql = $"select DTA_VALIDADE from VEI_AVALIACAO where EMPRESA = {Empresa} and AVALIACAO = {Avaliacao}";
            return Conexao.GetInstance().GetScalar<DateTime>(sql).Date;
        }

        /// <summary>
        /// Lists the appraisals tied to a proposta, with bound parameters. The optional transaction
        /// lets a caller run the read inside its own open transaction. Revenda filters only the
        /// proposta link table; the appraisal join uses empresa and appraisal number.
        /// </summary>
        public List<ConsultaAvaliacaoPropostaResult> ConsultaAvaliacaoProposta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            var sql = @"SELECT A.AVALIACAO Avaliacao, 
                               A.VEICULO Veiculo, 
                               A.PLACA Placa, 
                               A.DTA_AVALIACAO DtaAvaliacao, 
                               A.DTA_VALIDADE DtaValidade, 
                               A.AVALIADOR Avaliador, 
                               A.VAL_AVALIACAO ValAvaliacao,
                               A.SITUACAO Situacao
                          FROM VEI_AVALIACAO_PROPOSTA P, VEI_AVALIACAO A 
                         WHERE P.EMPRESA = A.EMPRESA 
                           AND P.AVALIACAO = A.AVALIACAO 
                           AND P.EMPRESA = :empresa
                           AND P.REVENDA = :revenda
                           AND P.PROPOSTA = :proposta";

            return DbContext.ObterLista<ConsultaAvaliacaoPropostaResult>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                proposta = proposta
            }, transaction);
        }

        /// <summary>
        /// Lists appraisals tied to propostas in situation '2' or '5', filtered by the fields set
        /// in filtro. filtro itself serves as the parameter object, so each :name in the SQL must
        /// match one of its properties.
        /// </summary>
        public List<VeiConsultaVeiculoModel> ObterListaVeiConsultaVeiculoInclusaoAvaliacao(VeiFiltroConsultaVeiculoModel filtro, IDbTransaction transaction = null)
        {
            // Modelo and Cor are wrapped in % for a LIKE "contains" match. This changes the
            // caller's filtro object: "gol" becomes "%gol%", and passing the same object again
            // wraps it a second time.
            if (!string.IsNullOrEmpty(filtro.Modelo))
                filtro.Modelo = "%" + filtro.Modelo + "%";

            if (!string.IsNullOrEmpty(filtro.Cor))
                filtro.Cor = "%" + filtro.Cor + "%";

            // All four tables are inner-joined, so an appraisal whose color has no VEI_COR row in
            // the same empresa is left out.
            var sql = @" select
                         ava.EMPRESA Empresa,
                         ava.placa Placa,
                         ava.avaliacao Avaliacao,
                         ava.chassi Chassi,
                         ava.cliente Proprietario,
                         ava.cor Cor,
                         cor.des_cor DesCor,
                         ava.modelo DesModelo,
                         ava.ano_modelo AnoModelo,
                         ava.combustivel Combustivel,
                         ava.dta_avaliacao DataEntrada,
                         ava.val_avaliacao PrecoPublico,
                         ava.val_avaliacao ValorVenda,
                         ava.ano_fabricacao AnoFabricacao
                         FROM VEI_AVALIACAO_PROPOSTA AVP,
                              VEI_AVALIACAO AVA,
                              VEI_PROPOSTA  PRO,
                              VEI_COR COR
                         WHERE AVP.EMPRESA   = AVA.EMPRESA
                               AND AVP.AVALIACAO = AVA.AVALIACAO
                               AND AVP.EMPRESA   = PRO.EMPRESA
                               AND AVP.REVENDA   = PRO.REVENDA
                               AND AVP.PROPOSTA  = PRO.PROPOSTA
                               AND AVA.EMPRESA   = COR.EMPRESA
                               AND AVA.COR       = COR.COR
                               AND PRO.SITUACAO IN ('2','5')";

            // The empresa filter is always added and takes its value from filtro.FiltroEmpresa.
            sql += " and ava.empresa in (:FiltroEmpresa) ";

            // Plate compared for exact equality, with no uppercasing here.
            if (!string.IsNullOrEmpty(filtro.CodigoPlaca))
                sql += " and ava.placa = :CodigoPlaca ";
            if (!string.IsNullOrEmpty(filtro.Modelo))
                sql += "  and ava.modelo like :Modelo ";
            if (!string.IsNullOrEmpty(filtro.Cor))
                sql += "  and cor.des_cor like :Cor ";

            // Year cases: both years set gives a between, only AnoInicial set gives an exact match
            // on it, only AnoFinal set gives an exact match on that one, and neither set adds no
            // year filter.
            if (filtro.AnoInicial > 0)
            {
                if (filtro.AnoFinal > 0)
                {
                    sql += " and ava.ano_modelo between :AnoInicial and :AnoFinal ";
                }
                else
                {
                    sql += " and ava.ano_modelo = :AnoInicial ";
                }
            }
            else if (filtro.AnoFinal > 0)
            {
                sql += " and ava.ano_modelo = :AnoFinal ";
            }

            // Value cases: ValorMinimo 20000 with ValorMaximo 0 gives >= 20000, both set gives a
            // between, only the maximum gives <=, and neither adds no value filter.
            if (filtro.ValorMinimo > 0)
            {
                if (filtro.ValorMaximo > 0)
                {
                    sql += " and ava.val_avaliacao between :ValorMinimo and :ValorMaximo ";
                }
                else
                {
                    sql += " and ava.val_avaliacao >= :ValorMinimo ";
                }
            }
            else if (filtro.ValorMaximo > 0)
            {
                sql += " and ava.val_avaliacao <= :ValorMaximo ";
            }

            // Runs through the instance DbContext with the optional transaction.
            return DbContext.ObterLista<VeiConsultaVeiculoModel>(sql, filtro, transaction);
        }

        /// <summary>
        /// Same query with no transaction, then each row is marked as a used vehicle coming from an
        /// appraisal, so callers can show it next to vehicles from other sources.
        /// </summary>
        public List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculoInclusaoAvaliacao(VeiFiltroConsultaVeiculoModel filtro)
        {
            var retorno = ObterListaVeiConsultaVeiculoInclusaoAvaliacao(filtro);

            retorno.ForEach(v =>
            {
                // NovoUsado is the description of EnumNovoUsado.Usado converted with ToChar.
                v.NovoUsado = EnumNovoUsado.Usado.ObterDescricao().ToChar();
                // Origem and DesSituacao are fixed texts, the same on every row.
                v.Origem = "AVALIACAO";
                v.DesSituacao = "AVALIAÇÃO";
            });

            return retorno;
        }

        /// <summary>
        /// Reads the appraisal for a chassis together with its VEI_MODELO data and the internal
        /// color of the matching VEI_VEICULO row. :Chassi and the optional :Empresa are bound from
        /// request's properties.
        /// </summary>
        public AvaliacaoResult ObterAvaliacoesChassi(AvaliacaoRequest request)
        {
            var SQL_AVALIACAO_CHASSI = $@"select VV.COR_INTERNA CorInterna,
                                       VAV.AVALIACAO Avaliacao,
                                       VAV.AVALIADOR Avaliador,
                                       VAV.DTA_AVALIACAO DtaAvaliacao,
                                       VAV.DTA_VALIDADE DataValidade,
                                       VAV.VEICULO_PRETENDIDO VeiculoPretendido,
                                       VAV.CHASSI Chassi,
                                       VAV.COMBUSTIVEL Combustivel,
                                       VAV.KILOMETRAGEM Kilometragem,
                                       VAV.PLACA Placa,
                                       VAV.VEICULO Veiculo,
                                       VAV.MODELO Modelo,
                                       VAV.PORTAS Portas,
                                       VAV.ANO_MODELO AnoModelo,
                                       VAV.RENAVAM Renavam,
                                       VAV.ANO_FABRICACAO AnoFabricacao,
                                       VAV.MARCA Marca,
                                       VAV.RECIBO_TRANS ReciboTrans,
                                       VAV.IPVA_PAGO IpvaPago,
                                       VAV.CLIENTE Cliente,
                                       VAV.COR Cor,
                                       VAV.VAL_MERCADO ValMercado,
                                       VAV.VAL_AVALIACAO ValAvaliacao,
                                       VAV.ALARME Alarme,
                                       VAV.SOM Som,
                                       VAV.DTA_VENCIMENTO_IPVA DtaVencimentoIpva,
                                       VAV.VAL_IPVA ValIpva,
                                       VAV.VAL_MULTAS ValMultas,
                                       VAV.ANO_IPVA AnoIpva,
                                       VAV.LICENCIAMENTO_PAGO LicenciamentoPago,
                                       VAV.NOTA Nota,
                                       VAV.OPCIONAIS Opcionais,
                                       VAV.EMPRESA_VENDEDOR EmpresaVendedor,
                                       VAV.REVENDA_VENDEDOR RevendaVendedor,
                                       VAV.VENDEDOR Vendedor,
                                       VAV.SITUACAO Situacao,
                                       VAV.DTA_AQUISICAO DtaAquisicao,
                                       VAV.VERSAO Versao,
                                       VAV.ELEGIVEL_RENAULT ElegivelRenault,
                                       VAV.TIPO_INTERESSE TipoInteresse,
                                       VAV.VAL_BASE_CLIENTE ValBaseCliente,
                                       VAV.ID_TIPO_VEICULO IdTipoVeiculo,
                                       VAV.CILINDRADA Cilindrada,
                                       VAV.POTENCIA_MOTOR PotenciaMotor,
                                       VAV.MODELO_WEBMOTORS ModeloWebmotors,
                                       VAV.VERSAO_WEBMOTORS VersaoWebmotors,
                                       VAV.FOTO_CONSULTA_MULTAS FotoConsultaMultas,
                                       VAV.VAL_PRIMEIRA_AVALIACAO ValPrimeiraAvaliacao,
                                       VAV.USUARIO_APROVADOR UsuarioAprovador,
                                       VAV.PROPRIETARIO Proprietario,
                                       VAV.ID_VMOTORS IdVmotors,
                                       VAV.VERSAO_ICARROS VersaoIcarros,
                                       VAV.PRECO_MIN_ICARROS_BRASIL PrecoMinIcarrosBrasil,
                                       VAV.PRECO_MAX_ICARROS_BRASIL PrecoMaxIcarrosBrasil,
                                       VAV.PRECO_MED_ICARROS_BRASIL PrecoMedIcarrosBrasil,
                                       VAV.PRECO_MIN_ICARROS_UF PrecoMinIcarrosUf,
                                       VAV.PRECO_MAX_ICARROS_UF PrecoMaxIcarrosUf,
                                       VAV.PRECO_MED_ICARROS_UF PrecoMedIcarrosUf,
                                       VAV.CODIGO_FILTRO_TIPO CodigoFiltroTipo,
                                       VAV.VALOR_VENDA ValorVenda,
                                       VAV.ASSINATURA Assinatura,
                                       VAV.DEPARTAMENTO Departamento,
                                       VAV.REVENDA_DEPARTAMENTO RevendaDepartamento,
                                       VAV.CATEGORIA_VEICULO CategoriaVeiculo,
                                       VAV.COD_FIPE CodFipe,
                                       VAV.CHAVE_RESERVA ChaveReserva,
                                       VAV.DTA_FIM_GARANTIA DtaFimGarantia,
                                       VAV.POSSUI_TODOS_MANUAIS PossuiTodosManuais,
                                       VAV.FEZ_TODAS_REVISOES FezTodasRevisoes,
                                       VAV.VEICULO_ALIENADO VeiculoAlienado,
                                       VAV.AVALIACAO_ACEITA AvaliacaoAceita,
                                       VAV.VEICULO_REPASSE VeiculoRepasse,
                                       VAV.MOTIVO_NAO_ACEITE MotivoNaoAceite,
                                       VAV.REVENDA_MOTIVO_NAO_ACEITE RevendaMotivoNaoAceite,
                                       VAV.AVALIACAO_SELROZO AvaliacaoSelrozo,
                                       VAV.ORIGEM_VEICULO OrigemVeiculo,
                                       VAV.PROPOSITO_AVALIACAO PropositoAvaliacao,
                                       VAV.COD_FIPE_SELROZO CodFipeSelrozo, 
						               VMO.MODELO_SERVICO ModeloServico,
						               VMO.FAMILIA Familia,
						               VMO.FORMULA Formula,
						               VMO.DES_MODELO DesModelo,
						               VMO.COTA_ATRIBUICAO CotaAtribuicao,
						               VMO.PERCENTUAL_LUCRO PercentualLucro,
						               VMO.PRECO_PUBLICO PrecoPublico,
						               VMO.PRECO_REPOSICAO PrecoReposicao,
						               VMO.VAL_SEGURO ValSeguro,
						               VMO.CUSTO Custo,
						               VMO.FRETE_VENDA FreteVenda,
						               VMO.PRECO_INDEXADO PrecoIndexado,
						               VMO.MODELO_SIGA ModeloSiga,
						               VMO.VALOR_REVISAO ValorRevisao,
						               VMO.VAL_WEB ValWeb,
						               VMO.CATEGORIA_VEICULO CategoriaVeiculo,
						               VMO.TRIBUTA_VEICULO TributaVeiculo,
						               VMO.TRIBUTA_OPCIONAIS TributaOpcionais,
						               VMO.TRIBUTA_FRETE TributaFrete,
						               VMO.TRIBUTA_SEGURO TributaSeguro,
						               VMO.OCULTAR_REGISTRO OcultarRegistro,
						               VMO.DESCONTO_MAXIMO DescontoMaximo,
						               VMO.SUBSIDIO Subsidio,
						               VMO.PRAZO_GARANTIA PrazoGarantia,
						               VMO.MODELO_WEBMOTORS ModeloWebmotors,
						               VMO.MOLICAR Molicar,
						               VMO.POSICAO_FISCAL PosicaoFiscal,
						               VMO.VERSAO_WEBMOTORS VersaoWebmotors,
						               VMO.TIPO_RENAVAM TipoRenavam,
						               VMO.ESPECIE_RENAVAM EspecieRenavam,
						               VMO.MODELO_RENAVAM ModeloRenavam,
						               VMO.RENAVAM Renavam,
						               VMO.DESCRICAO_PADRAO DescricaoPadrao,
						               VMO.CODIGO_ENGENHARIA_H3S CodigoEngenhariaH3s,
						               VMO.CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						               VMO.ID_VERSAO_H3S IdVersaoH3s,
						               VMO.VAL_PINTURA_M ValPinturaM,
						               VMO.VAL_PINTURA_P ValPinturaP,
						               VMO.VAL_PINTURA_E ValPinturaE,
						               VMO.ESPECIE_RENAVAM_IMPORT EspecieRenavamImport,
						               VMO.TIPO_RENAVAM_IMPORT TipoRenavamImport,
						               VMO.MODELO_RENAVAM_IMPORT ModeloRenavamImport,
						               VMO.GERA_DETALHE_NFE GeraDetalheNfe,
						               VMO.MARCA_VEICULO MarcaVeiculo,
						               VMO.MODELO_VEICULO ModeloVeiculo,
						               VMO.VERSAO_VEICULO VersaoVeiculo,
						               VMO.VAL_PREVISTO_MANUTENCAO ValPrevistoManutencao,
						               VMO.MODELO_FVA_VW ModeloFvaVw,
						               VMO.INATIVO Inativo,
						               VMO.LOTACAO Lotacao,
						               VMO.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
						               VMO.CODIGO_GSA CodigoGsa,
						               VMO.PRECO_DEFICIENTE PrecoDeficiente,
						               VMO.PESO_LIQUIDO PesoLiquido,
						               VMO.PESO_BRUTO PesoBruto,
						               VMO.CMKG Cmkg,
						               VMO.DIST_EIXO DistEixo,
						               VMO.COND_VIN CondVin,
						               VMO.CM3 Cm3,
						               VMO.MODELO_MONTADORA ModeloMontadora,
						               VMO.CODIGO_FINAME CodigoFiname,
						               VMO.VERSAO_MONTADORA VersaoMontadora,
						               VMO.PER_PRECO_MINIMO PerPrecoMinimo,
						               VMO.DTA_VIGENCIA_PRECOS DtaVigenciaPrecos,
						               VMO.MODELO_RENNOTIA ModeloRennotia,
						               VMO.CODIGO_MODELO_MYHONDA CodigoModeloMyhonda,
						               VMO.CODIGO_VERSAO_MYHONDA CodigoVersaoMyhonda,
						               VMO.ID_ICARROS IdIcarros,
						               VMO.ID_PRODUTO_LANRERIA IdProdutoLanreria,
						               VMO.MODELO_SEMI_CLARO ModeloSemiClaro,
						               VMO.ID_TIPO_VEICULO_DRARORO IdTipoVeiculoDraroro,
						               VMO.COD_FIPE CodFipe,
						               VMO.COD_MODELO_DRABETIX CodModeloDrabetix,
						               VMO.COD_MOTOR CodMotor,
						               VMO.DES_MOTOR DesMotor,
						               VMO.MODELO_KATASHIKI ModeloKatashiki,
						               VMO.MODELO_SUFIXO ModeloSufixo,
						               VMO.SERIE_CODE SerieCode,
						               VMO.SERIE_NAME SerieName,
						               VMO.LINE_CODE LineCode,
						               VMO.LINE_NAME LineName,
						               VMO.LEGACY_COMMERCIAL_SUFFIX LegacyCommercialSuffix,
						               VMO.ALIAS Alias,
						               VMO.BUILD_YEAR BuildYear,
						               VMO.MODEL_YEAR ModelYear,
						               VMO.VEHICLE_TYPE VehicleType,
						               VMO.DOORS_NUMBER DoorsNumber,
						               VMO.CYLINDERS Cylinders,
						               VMO.PASSENGERS_NUMBER PassengersNumber,
						               VMO.CNPJ_BILLING CnpjBilling,
						               VMO.IPI_RATE IpiRate,
						               VMO.POWER Power,
						               VMO.ENGINE_DISPLACEMENT EngineDisplacement,
						               VMO.ORIGIN Origin,
						               VMO.FIRST_REVIEW_TERM FirstReviewTerm,
						               VMO.FIRSTREVIEWKM Firstreviewkm,
						               VMO.MODELO_SELROZO ModeloSelrozo,
						               VMO.INATIVO_VENDAS_SELROZO InativoVendasSelrozo,
						               VMO.CHECKLISTID Checklistid,
						               VMO.MODELO_PSA ModeloPsa,
						               VMO.DES_MARCA_SCANIA DesMarcaScania,
						               VMO.MOD_RESUMIDO_SCANIA ModResumidoScania,
						               VMO.POT_SCANIA PotScania,
						               VMO.TRACAO_SCANIA TracaoScania,
						               VMO.DES_CHASSI_SCANIA DesChassiScania,
						               VMO.CLAS_MODELO_SCANIA ClasModeloScania,
						               VMO.CD_FIPE_RIM_DRABETIX CdFipeRimDrabetix,
						               VMO.ANO_MODELO_RIM_DRABETIX AnoModeloRimDrabetix,
						               VMO.PRECO_MEDIO_RIM_DRABETIX PrecoMedioRimDrabetix
                              from VEI_AVALIACAO VAV
                              left outer join VEI_MODELO VMO on (VAV.EMPRESA = VMO.EMPRESA and VAV.MODELO = VMO.MODELO)
                              left outer join VEI_VEICULO VV on (VAV.EMPRESA = VMO.EMPRESA and VV.CHASSI = VAV.CHASSI)
                              where VAV.CHASSI = :Chassi ";
            // With DiasAnaliseAvaliacao equal to 0 the search is limited to the request's empresa;
            // any other value searches across empresas.
            if (request.DiasAnaliseAvaliacao == 0)
            {
                SQL_AVALIACAO_CHASSI += "and VAV.EMPRESA = :Empresa ";
            }

            // The situation 'A' filter is added only when RecVeiTransito, VeiculoUsadoAndamento
            // 'S' and ValidaAvaliacao all hold.
            if (request.RecVeiTransito && request.VeiculoUsadoAndamento == 'S' && request.ValidaAvaliacao)
            {
                SQL_AVALIACAO_CHASSI += "and VAV.SITUACAO = 'A' ";
            }

            // The order by is appended last, after the optional filters, so the latest validity
            // comes first, then the highest appraisal number.
            SQL_AVALIACAO_CHASSI += "order by VAV.DTA_VALIDADE desc, VAV.AVALIACAO desc";


            // Obter returns a single AvaliacaoResult built from this ordered result.
            return DbContext.Obter<AvaliacaoResult>(SQL_AVALIACAO_CHASSI, request);
        }

        /// <summary>
        /// Reads values from the active ('A') appraisal for a chassis whose validity has not
        /// passed, plus the proposta linked in the given revenda. The left join leaves PROPOSTA
        /// null when no such link exists.
        /// </summary>
        public DetalhesValoresAvaliacaoVeiculo ObterDadosAvaliacaoVeiculo(int empresa, int revenda, string chassi)
        {
            // The current time is written into the SQL as a literal by CNPUtils.DataPSql, in
            // Oracle or SQL Server form depending on DbContext.IsOracle(). The order by puts the
            // latest validity first.
            var sql = @" select VAV.VAL_AVALIACAO, VAP.PROPOSTA, VAV.VALOR_VENDA 
                      from VEI_AVALIACAO VAV 
                      left outer join VEI_AVALIACAO_PROPOSTA VAP 
                      on (VAP.EMPRESA = VAV.EMPRESA and VAP.REVENDA = :revenda and VAP.AVALIACAO = VAV.AVALIACAO) 
                      where VAV.EMPRESA = :empresa and VAV.CHASSI = :chassi and VAV.SITUACAO = 'A' 
                      and VAV.DTA_VALIDADE >= " + CNPUtils.DataPSql(DateTime.Now, DbContext.IsOracle() ? "ORACLE" : "SQLSERVER") + @"
                      order by VAV.DTA_VALIDADE DESC";

            // Empresa, revenda and chassis are bound by name and a single
            // DetalhesValoresAvaliacaoVeiculo is read.
            return DbContext.Obter<DetalhesValoresAvaliacaoVeiculo>(sql, new { empresa = empresa, revenda = revenda, chassi = chassi });
        }

        /// <summary>
        /// Returns an appraisal in situation 'A' for the chassis in the empresa, or null when there
        /// is none. The query has no order by, so when several match, which one comes first is up
        /// to the database.
        /// </summary>
        public VeiAvaliacaoModel ObterAvaliacaoAprovada(int empresa, string chassi, IDbTransaction transaction = null)
        {
            var sql = @" select EMPRESA,
                                                   AVALIACAO,
                                                   AVALIADOR,
                                                   DTA_AVALIACAO DtaAvaliacao,
                                                   DTA_VALIDADE DataValidade,
                                                   VEICULO_PRETENDIDO VeiculoPretendido,
                                                   CHASSI,
                                                   COMBUSTIVEL,
                                                   KILOMETRAGEM,
                                                   PLACA,
                                                   VEICULO,
                                                   MODELO,
                                                   PORTAS,
                                                   ANO_MODELO AnoModelo,
                                                   RENAVAM,
                                                   ANO_FABRICACAO AnoFabricacao,
                                                   MARCA,
                                                   RECIBO_TRANS ReciboTrans,
                                                   IPVA_PAGO IpvaPago,
                                                   CLIENTE,
                                                   COR,
                                                   VAL_MERCADO ValMercado,
                                                   VAL_AVALIACAO ValAvaliacao,
                                                   ALARME,
                                                   SOM,
                                                   DTA_VENCIMENTO_IPVA DtaVencimentoIpva,
                                                   VAL_IPVA ValIpva,
                                                   VAL_MULTAS ValMultas,
                                                   ANO_IPVA AnoIpva,
                                                   LICENCIAMENTO_PAGO LicenciamentoPago,
                                                   NOTA,
                                                   OPCIONAIS,
                                                   EMPRESA_VENDEDOR EmpresaVendedor,
                                                   REVENDA_VENDEDOR RevendaVendedor,
                                                   VENDEDOR,
                                                   SITUACAO,
                                                   DTA_AQUISICAO DtaAquisicao,
                                                   VERSAO,
                                                   ELEGIVEL_RENAULT ElegivelRenault,
                                                   TIPO_INTERESSE TipoInteresse,
                                                   VAL_BASE_CLIENTE ValBaseCliente,
                                                   ID_TIPO_VEICULO IdTipoVeiculo,
                                                   CILINDRADA,
                                                   POTENCIA_MOTOR PotenciaMotor,
                                                   MODELO_WEBMOTORS ModeloWebmotors,
                                                   VERSAO_WEBMOTORS VersaoWebmotors,
                                                   FOTO_CONSULTA_MULTAS FotoConsultaMultas,
                                                   VAL_PRIMEIRA_AVALIACAO ValPrimeiraAvaliacao,
                                                   USUARIO_APROVADOR UsuarioAprovador,
                                                   PROPRIETARIO,
                                                   ID_VMOTORS IdVmotors,
                                                   VERSAO_ICARROS VersaoIcarros,
                                                   PRECO_MIN_ICARROS_BRASIL PrecoMinIcarrosBrasil,
                                                   PRECO_MAX_ICARROS_BRASIL PrecoMaxIcarrosBrasil,
                                                   PRECO_MED_ICARROS_BRASIL PrecoMedIcarrosBrasil,
                                                   PRECO_MIN_ICARROS_UF PrecoMinIcarrosUf,
                                                   PRECO_MAX_ICARROS_UF PrecoMaxIcarrosUf,
                                                   PRECO_MED_ICARROS_UF PrecoMedIcarrosUf,
                                                   CODIGO_FILTRO_TIPO CodigoFiltroTipo,
                                                   VALOR_VENDA ValorVenda,
                                                   ASSINATURA,
                                                   DEPARTAMENTO,
                                                   REVENDA_DEPARTAMENTO RevendaDepartamento,
                                                   CATEGORIA_VEICULO CategoriaVeiculo,
                                                   COD_FIPE CodFipe,
                                                   CHAVE_RESERVA ChaveReserva,
                                                   DTA_FIM_GARANTIA DtaFimGarantia,
                                                   POSSUI_TODOS_MANUAIS PossuiTodosManuais,
                                                   FEZ_TODAS_REVISOES FezTodasRevisoes,
                                                   VEICULO_ALIENADO VeiculoAlienado,
                                                   AVALIACAO_ACEITA AvaliacaoAceita,
                                                   VEICULO_REPASSE VeiculoRepasse,
                                                   MOTIVO_NAO_ACEITE MotivoNaoAceite,
                                                   REVENDA_MOTIVO_NAO_ACEITE RevendaMotivoNaoAceite,
                                                   AVALIACAO_SELROZO AvaliacaoSelrozo,
                                                   ORIGEM_VEICULO OrigemVeiculo,
                                                   PROPOSITO_AVALIACAO PropositoAvaliacao,
                                                   COD_FIPE_SELROZO CodFipeSelrozo
                            FROM VEI_AVALIACAO
                           WHERE EMPRESA = :empresa
                             AND CHASSI = :chassi
                             AND SITUACAO = 'A'";

            // The whole list is fetched and FirstOrDefault picks the first row; the optional
            // transaction lets the read run inside the caller's transaction.
            return DbContext.ObterLista<VeiAvaliacaoModel>(sql, new { empresa, chassi }, transaction).FirstOrDefault();
        }

        /// <summary>
        /// Reads one appraisal by empresa and appraisal number with bound parameters.
        /// </summary>
        public VeiAvaliacaoModel ObterVeiAvaliacao(int empresa, int avaliacao)
        {
            var sql = @" select EMPRESA,
                                                   AVALIACAO,
                                                   AVALIADOR,
                                                   DTA_AVALIACAO DtaAvaliacao,
                                                   DTA_VALIDADE DataValidade,
                                                   VEICULO_PRETENDIDO VeiculoPretendido,
                                                   CHASSI,
                                                   COMBUSTIVEL,
                                                   KILOMETRAGEM,
                                                   PLACA,
                                                   VEICULO,
                                                   MODELO,
                                                   PORTAS,
                                                   ANO_MODELO AnoModelo,
                                                   RENAVAM,
                                                   ANO_FABRICACAO AnoFabricacao,
                                                   MARCA,
                                                   RECIBO_TRANS ReciboTrans,
                                                   IPVA_PAGO IpvaPago,
                                                   CLIENTE,
                                                   COR,
                                                   VAL_MERCADO ValMercado,
                                                   VAL_AVALIACAO ValAvaliacao,
                                                   ALARME,
                                                   SOM,
                                                   DTA_VENCIMENTO_IPVA DtaVencimentoIpva,
                                                   VAL_IPVA ValIpva,
                                                   VAL_MULTAS ValMultas,
                                                   ANO_IPVA AnoIpva,
                                                   LICENCIAMENTO_PAGO LicenciamentoPago,
                                                   NOTA,
                                                   OPCIONAIS,
                                                   EMPRESA_VENDEDOR EmpresaVendedor,
                                                   REVENDA_VENDEDOR RevendaVendedor,
                                                   VENDEDOR,
                                                   SITUACAO,
                                                   DTA_AQUISICAO DtaAquisicao,
                                                   VERSAO,
                                                   ELEGIVEL_RENAULT ElegivelRenault,
                                                   TIPO_INTERESSE TipoInteresse,
                                                   VAL_BASE_CLIENTE ValBaseCliente,
                                                   ID_TIPO_VEICULO IdTipoVeiculo,
                                                   CILINDRADA,
                                                   POTENCIA_MOTOR PotenciaMotor,
                                                   MODELO_WEBMOTORS ModeloWebmotors,
                                                   VERSAO_WEBMOTORS VersaoWebmotors,
                                                   FOTO_CONSULTA_MULTAS FotoConsultaMultas,
                                                   VAL_PRIMEIRA_AVALIACAO ValPrimeiraAvaliacao,
                                                   USUARIO_APROVADOR UsuarioAprovador,
                                                   PROPRIETARIO,
                                                   ID_VMOTORS IdVmotors,
                                                   VERSAO_ICARROS VersaoIcarros,
                                                   PRECO_MIN_ICARROS_BRASIL PrecoMinIcarrosBrasil,
                                                   PRECO_MAX_ICARROS_BRASIL PrecoMaxIcarrosBrasil,
                                                   PRECO_MED_ICARROS_BRASIL PrecoMedIcarrosBrasil,
                                                   PRECO_MIN_ICARROS_UF PrecoMinIcarrosUf,
                                                   PRECO_MAX_ICARROS_UF PrecoMaxIcarrosUf,
                                                   PRECO_MED_ICARROS_UF PrecoMedIcarrosUf,
                                                   CODIGO_FILTRO_TIPO CodigoFiltroTipo,
                                                   VALOR_VENDA ValorVenda,
                                                   ASSINATURA,
                                                   DEPARTAMENTO,
                                                   REVENDA_DEPARTAMENTO RevendaDepartamento,
                                                   CATEGORIA_VEICULO CategoriaVeiculo,
                                                   COD_FIPE CodFipe,
                                                   CHAVE_RESERVA ChaveReserva,
                                                   DTA_FIM_GARANTIA DtaFimGarantia,
                                                   POSSUI_TODOS_MANUAIS PossuiTodosManuais,
                                                   FEZ_TODAS_REVISOES FezTodasRevisoes,
                                                   VEICULO_ALIENADO VeiculoAlienado,
                                                   AVALIACAO_ACEITA AvaliacaoAceita,
                                                   VEICULO_REPASSE VeiculoRepasse,
                                                   MOTIVO_NAO_ACEITE MotivoNaoAceite,
                                                   REVENDA_MOTIVO_NAO_ACEITE RevendaMotivoNaoAceite,
                                                   AVALIACAO_SELROZO AvaliacaoSelrozo,
                                                   ORIGEM_VEICULO OrigemVeiculo,
                                                   PROPOSITO_AVALIACAO PropositoAvaliacao,
                                                   COD_FIPE_SELROZO CodFipeSelrozo FROM VEI_AVALIACAO 
                                                 Where EMPRESA = :empresa
                                                 AND AVALIACAO = :avaliacao ";

            return DbContext.Obter<VeiAvaliacaoModel>(sql, new { empresa, avaliacao });
        }

        /// <summary>
        /// Builds the starting values for a new appraisal: model data for the client, a validity
        /// one month ahead, and a default vehicle type.
        /// </summary>
        public PreCarregamentoAvaliacaoModel PreCarregamentoAvaliacao(int cliente)
        {
            var retorno = new PreCarregamentoAvaliacaoModel();
            retorno.DadosVeiModelo = new VeiModeloModulo().RetornaDadosPreAvaliacao(cliente);
            // AddMonths keeps the time of day, and a day 31 becomes the last day of a shorter
            // month.
            retorno.DtaValidade = DateTime.Now.AddMonths(1);

            // The first vehicle type in list order is the default.
            var tipoVeiculo = new MobTipoVeiculoModulo().RetornaListaTipoVeiculo().FirstOrDefault();

            // When the type list is empty, TipoVeiculoDesc and IdTipoVeiculo keep the model's
            // default values.
            if (tipoVeiculo != null)
            {
                retorno.TipoVeiculoDesc = tipoVeiculo.Descricao;
                retorno.IdTipoVeiculo = tipoVeiculo.IdTipoVeiculo;
            }

            return retorno;
        }

        #endregion
    }
}
