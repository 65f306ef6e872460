/*
 * Reads and writes parts orders in the PEC_PEDIDO table and assembles the data for printing one
 * order. Every query uses named parameters bound from a model or an anonymous object, and most
 * methods take an optional transaction that is handed to the database context so a caller can
 * group several writes. After a successful insert or update, an order can also process its linked
 * purchase orders and update a suggestion status inside the same transaction. The print path loads
 * the order items and the header data, prices each line by the chosen value type, then groups
 * lines by supplier and by economic lot to attach supplier minimums and lot discount tiers. The
 * remaining members build option lists for status, transport mode and value type, and look up
 * service order numbers and open orders for a stock item.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using RestSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Pecas.Modulos;

/// <summary>
/// Every database call goes through the DbContext inherited from BaseModulo, and the helper modules
/// built in the constructor share that same context.
/// </summary>
public class PecPedidoModulo : BaseModulo
{
    /// <summary>
    /// Set once in the constructor to "ORACLE" or "SQLSERVER", based on what DbContext.IsOracle()
    /// reports.
    /// </summary>
    private string _BancoDeDados;
    /// <summary>
    /// Used by CalculaValoresValorMinimo to look up each supplier's description and minimum order
    /// value.
    /// </summary>
    private ForFornecedorModulo _forFornecedorModulo;
    /// <summary>
    /// Used to load the items of an order for printing and to count multibrand items for the GM
    /// fifth lot tier.
    /// </summary>
    private PecItemPedidoModulo _pecItemPedidoModulo;
    public PecPedidoModulo() : this(null) { }
    /// <summary>
    /// Shared instance used to write the change log in AlteraSituacaoPedido. CalculaValoresPedidos
    /// declares a local variable with the same name and does not use this field.
    /// </summary>
    readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

    /// <summary>
    /// The parameterless constructor chains here with null, so the base class and both helper
    /// modules receive whatever DbContext the base resolves from that.
    /// </summary>
    public PecPedidoModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
        // Both helper modules get this same context, so their queries run against the same
        // database as this class.
        _BancoDeDados = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
        _forFornecedorModulo = new ForFornecedorModulo(DbContext);
        _pecItemPedidoModulo = new PecItemPedidoModulo(DbContext);
        // Registering the code pages provider makes legacy code page encodings such as
        // Windows-1252 available on .NET Core, which has none of them by default.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance
    );
    }

    /// <summary>
    /// Returns every order for one company and branch with no further filter. The transaction is
    /// passed through so the read can see rows written earlier in the same transaction.
    /// </summary>
    public List<PecPedidoModel> ObterListaPecPedido(int empresa, int revenda, IDbTransaction transaction = null)
    {
        // Each column is aliased to the PecPedidoModel property name, because the context maps
        // result columns to properties by name.
        var SQL =  @"SELECT EMPRESA Empresa,
							REVENDA Revenda,
							PEDIDO Pedido,
							OBSERVACAO_PADRAO ObservacaoPadrao,
							DTA_DISTRIBUICAO DtaDistribuicao,
							TIPO Tipo,
							CONDICAO Condicao,
							CLIENTE Cliente,
							DTA_EMISSAO DtaEmissao,
							SITUACAO Situacao,
							VIA_TRANSPORTE ViaTransporte,
							DTA_TRANSMISSAO DtaTransmissao,
							NUM_TRANSMISSAO NumTransmissao,
							COMPRADOR Comprador,
							VENDEDOR Vendedor,
							PGTO_48HS Pgto48hs,
							TRANSMITIR Transmitir,
							CHASSI_ZENTEMEX ChassiZentemex,
							KM_ZENTEMEX KmZentemex,
							SG_ZENTEMEX SgZentemex,
							TRANSPORTADORA_ZENTEMEX TransportadoraZentemex,
							TIPO_PEDIDO_VW TipoPedidoVw,
							PEDIDO_MONTADORA PedidoMontadora,
							MOTIVO Motivo,
							DTA_PREVISTA_ENTREGA DtaPrevistaEntrega,
							USUARIO Usuario,
							PEDIDO_DSH PedidoDsh,
							TIPO_PEDIDO_PLR TipoPedidoPlr,
							NUMERO_OS NumeroOs,
							TIPO_PEDIDO_SELROZO TipoPedidoSelrozo,
							PEDIDO_SELROZO PedidoSelrozo,
							COTACAO_GESTAO CotacaoGestao,
							NUMERO_COTACAO_COMLINK NumeroCotacaoComlink,
							PEDIDO_DIMS PedidoDims,
							TIPO_PEDIDO_SCANIA TipoPedidoScania,
							SCA_OBSERVACAO ScaObservacao,
							TIPO_PEDIDO_RIM TipoPedidoRim,
							TIPO_SOLICITACAO_RIM TipoSolicitacaoRim
						FROM PEC_PEDIDO
						 WHERE EMPRESA = :empresa 
							AND REVENDA = :revenda";

        return DbContext.ObterLista<PecPedidoModel>(SQL, new { empresa, revenda }, transaction);
    }

    /// <summary>
    /// Builds the key model from the three values and delegates to ObterRegistroPecPedido. No
    /// transaction is passed, so the read does not see rows that another transaction has not yet
    /// committed.
    /// </summary>
    public PecPedidoModel ObterPedido(int empresa, int revenda, string pedido)
    {
        var identificadorRegistro = new PecPedidoBaseModel()
        {
            Empresa = empresa,
            Revenda = revenda,
            Pedido = pedido,
        };


        return ObterRegistroPecPedido(identificadorRegistro);
    }

    /// <summary>
    /// The Filtro object itself is the parameter source, so its property names must match :Empresa,
    /// :Revenda, :Transmitir, :Situacao, :Pedidos, :Dtinicial and :Dtfinal.
    /// </summary>
    public List<PecPedidoModel> ObterListaPecPedidos(PecPedidoPeriodoRequest Filtro, IDbTransaction transaction = null)
    {
        string filtroPedido = "";
        string filtroPeriodo = "";

        // The period filter is added only when both dates are set. With only Dtinicial set, no
        // date condition is applied at all.
        if (Filtro.Dtinicial != null)
        {
            if (Filtro.Dtfinal != null)
            {
                filtroPeriodo = " AND PP.DTA_EMISSAO BETWEEN :Dtinicial and :Dtfinal ";
            }
        }
        // An empty Pedidos array is treated like null, so no IN clause is added for it.
        if (Filtro.Pedidos != null && Filtro.Pedidos.Length > 0)
        {
            filtroPedido = " AND PP.PEDIDO IN :Pedidos ";
        }

        // The TRANSMITIR and SITUACAO conditions are always part of the query, so Filtro must
        // always carry Transmitir and Situacao. The optional fragments are appended after
        // SITUACAO.
        var SQL = @"SELECT PP.EMPRESA Empresa,
							PP.REVENDA Revenda,
							PP.PEDIDO Pedido,
							PP.OBSERVACAO_PADRAO ObservacaoPadrao,
							PP.DTA_DISTRIBUICAO DtaDistribuicao,
							PP.TIPO Tipo,
							PP.CONDICAO Condicao,
							PP.CLIENTE Cliente,
							PP.DTA_EMISSAO DtaEmissao,
							PP.SITUACAO Situacao,
							PP.VIA_TRANSPORTE ViaTransporte,
							PP.DTA_TRANSMISSAO DtaTransmissao,
							PP.NUM_TRANSMISSAO NumTransmissao,
							PP.COMPRADOR Comprador,
							PP.VENDEDOR Vendedor,
							PP.PGTO_48HS Pgto48hs,
							PP.TRANSMITIR Transmitir,
							PP.CHASSI_ZENTEMEX ChassiZentemex,
							PP.KM_ZENTEMEX KmZentemex,
							PP.SG_ZENTEMEX SgZentemex,
							PP.TRANSPORTADORA_ZENTEMEX TransportadoraZentemex,
							PP.TIPO_PEDIDO_VW TipoPedidoVw,
							PP.PEDIDO_MONTADORA PedidoMontadora,
							PP.MOTIVO Motivo,
							PP.DTA_PREVISTA_ENTREGA DtaPrevistaEntrega,
							PP.USUARIO Usuario,
							PP.PEDIDO_DSH PedidoDsh,
							PP.TIPO_PEDIDO_PLR TipoPedidoPlr,
							PP.NUMERO_OS NumeroOs,
							PP.TIPO_PEDIDO_SELROZO TipoPedidoSelrozo,
							PP.PEDIDO_SELROZO PedidoSelrozo,
							PP.COTACAO_GESTAO CotacaoGestao,
							PP.NUMERO_COTACAO_COMLINK NumeroCotacaoComlink 
						FROM pec_pedido PP 
						WHERE PP.EMPRESA = :Empresa
							AND PP.REVENDA = :Revenda
							AND PP.TRANSMITIR = :Transmitir
							AND PP.SITUACAO IN :Situacao 							
							" + filtroPedido + @"
							" + filtroPeriodo + "";

        // Returns the orders that match the fixed conditions plus whichever optional pedido and
        // period fragments were added above.
        return DbContext.ObterLista<PecPedidoModel>(SQL, Filtro, transaction);
    }

    /// <summary>
    /// Reads a single order by the key Empresa, Revenda and Pedido from identificadorRegistro.
    /// Unlike the list query, this one also returns the computed TipoDescricao.
    /// </summary>
    public PecPedidoModel ObterRegistroPecPedido(PecPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        // The CASE in this SELECT maps the TIPO code to a readable label. Both 'G' and 'P' give
        // 'Garantia', and since the CASE has no ELSE, any other code gives a null TipoDescricao.
        var SQL = @"SELECT 
							EMPRESA Empresa,
							REVENDA Revenda,
							PEDIDO Pedido,
							OBSERVACAO_PADRAO ObservacaoPadrao,
							DTA_DISTRIBUICAO DtaDistribuicao,
							TIPO Tipo,
							CASE TIPO 
								WHEN 'N' THEN 'Normal'
								WHEN 'C' THEN 'Complementar'
								WHEN 'E' THEN 'Emergência'
								WHEN 'G' THEN 'Garantia'
								WHEN 'P' THEN 'Garantia'
							END TipoDescricao,
							CONDICAO Condicao,
							CLIENTE Cliente,
							DTA_EMISSAO DtaEmissao,
							SITUACAO Situacao,
							VIA_TRANSPORTE ViaTransporte,
							DTA_TRANSMISSAO DtaTransmissao,
							NUM_TRANSMISSAO NumTransmissao,
							COMPRADOR Comprador,
							VENDEDOR Vendedor,
							PGTO_48HS Pgto48hs,
							TRANSMITIR Transmitir,
							CHASSI_ZENTEMEX ChassiZentemex,
							KM_ZENTEMEX KmZentemex,
							SG_ZENTEMEX SgZentemex,
							TRANSPORTADORA_ZENTEMEX TransportadoraZentemex,
							TIPO_PEDIDO_VW TipoPedidoVw,
							PEDIDO_MONTADORA PedidoMontadora,
							MOTIVO Motivo,
							DTA_PREVISTA_ENTREGA DtaPrevistaEntrega,
							USUARIO Usuario,
							PEDIDO_DSH PedidoDsh,
							TIPO_PEDIDO_PLR TipoPedidoPlr,
							NUMERO_OS NumeroOs,
							TIPO_PEDIDO_SELROZO TipoPedidoSelrozo,
							PEDIDO_SELROZO PedidoSelrozo,
							COTACAO_GESTAO CotacaoGestao,
							NUMERO_COTACAO_COMLINK NumeroCotacaoComlink,
							PEDIDO_DIMS PedidoDims,
							TIPO_PEDIDO_SCANIA TipoPedidoScania,
							SCA_OBSERVACAO ScaObservacao,
							TIPO_PEDIDO_RIM TipoPedidoRim,
							TIPO_SOLICITACAO_RIM TipoSolicitacaoRim
					FROM PEC_PEDIDO 
					WHERE 
							EMPRESA = :Empresa 
							AND REVENDA = :Revenda 
							AND PEDIDO = :Pedido ";

        return DbContext.Obter<PecPedidoModel>(SQL, identificadorRegistro, transaction);
    }
    
	/// <summary>
	/// Inserts one order and, when registroOrdemCompra is given and the insert wrote a row,
	/// processes its purchase orders with the same transaction. The result is a status message
	/// rather than a flag, so callers must compare text to see whether a row was written.
	/// </summary>
	public string CriaRegistroPecPedido(PecPedidoModel registro, IDbTransaction transaction = null, AtualizaOrdemCompraModel registroOrdemCompra = null, MelveLin.DTO.Interfaces.IToySugestaoModulo toySugestaoModulo = null)
	{
		string SQL = @"INSERT INTO PEC_PEDIDO (
					EMPRESA,
					REVENDA,
					PEDIDO,
					OBSERVACAO_PADRAO,
					DTA_DISTRIBUICAO,
					TIPO,
					CONDICAO,
					CLIENTE,
					DTA_EMISSAO,
					SITUACAO,
					VIA_TRANSPORTE,
					DTA_TRANSMISSAO,
					NUM_TRANSMISSAO,
					COMPRADOR,
					VENDEDOR,
					PGTO_48HS,
					TRANSMITIR,
					CHASSI_ZENTEMEX,
					KM_ZENTEMEX,
					SG_ZENTEMEX,
					TRANSPORTADORA_ZENTEMEX,
					TIPO_PEDIDO_VW,
					PEDIDO_MONTADORA,
					MOTIVO,
					DTA_PREVISTA_ENTREGA,
					USUARIO,
					PEDIDO_DSH,
					TIPO_PEDIDO_PLR,
					NUMERO_OS,
					TIPO_PEDIDO_SELROZO,
					PEDIDO_SELROZO,
					COTACAO_GESTAO,
					NUMERO_COTACAO_COMLINK,
					PEDIDO_DIMS,
					TIPO_PEDIDO_SCANIA,
					SCA_OBSERVACAO,
					TIPO_PEDIDO_RIM,
					TIPO_SOLICITACAO_RIM)
					VALUES (
					:Empresa,
					:Revenda,
					:Pedido,
					:ObservacaoPadrao,
					:DtaDistribuicao,
					:Tipo,
					:Condicao,
					:Cliente,
					:DtaEmissao,
					:Situacao,
					:ViaTransporte,
					:DtaTransmissao,
					:NumTransmissao,
					:Comprador,
					:Vendedor,
					:Pgto48hs,
					:Transmitir,
					:ChassiZentemex,
					:KmZentemex,
					:SgZentemex,
					:TransportadoraZentemex,
					:TipoPedidoVw,
					:PedidoMontadora,
					:Motivo,
					:DtaPrevistaEntrega,
					:Usuario,
					:PedidoDsh,
					:TipoPedidoPlr,
					:NumeroOs,
					:TipoPedidoSelrozo,
					:PedidoSelrozo,
					:CotacaoGestao,
					:NumeroCotacaoComlink,
					:PedidoDims,
					:TipoPedidoScania,
					:ScaObservacao,
					:TipoPedidoRim,
					:TipoSolicitacaoRim)";

		//Validação para verificar se o pedido é IVEC, caso seja, atribui a próxima numeração.
		if (GerMarcaModulo.ObterMarca(registro.Empresa, registro.Revenda) == "IVEC")
		{
			// A new FuncoesGerais is created here; the class-level _funcoesGerais field is not
			// used for numbering.
			FuncoesGerais funcoesGerais = new FuncoesGerais();
			// The generated number overwrites the Pedido the caller set. Because registro is the
			// caller's object, the caller sees the new number once the call returns.
			registro.Pedido = funcoesGerais.BuscaProximoNumero(registro.Empresa, registro.Revenda, 
								"PEC_PEDIDO", "PEDIDO", 1).ToString();
		}

		//Executa INSERT
		if (DbContext.Execute(SQL, registro, transaction) > 0)
		{
			// Purchase orders are processed only after the insert reports at least one row, so a
			// failed insert never touches them.
			if (registroOrdemCompra != null)
			{
				AtualizaOrdemCompra(registroOrdemCompra, toySugestaoModulo, transaction);
			}
			// An exception thrown by the insert or by AtualizaOrdemCompra is not caught here and
			// reaches the caller unchanged.
			return "Registro gravado com sucesso";
		}

		return "Nenhum registro foi gravado";
	}

	/// <summary>
	/// Updates every column of the row found by identificadorRegistro, so the key columns Empresa,
	/// Revenda and Pedido can also be changed to new values.
	/// </summary>
	public string AlteraRegistroPecPedido(PecPedidoModel registro, PecPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null, AtualizaOrdemCompraModel registroOrdemCompra = null, MelveLin.DTO.Interfaces.IToySugestaoModulo toySugestaoModulo = null)
	{
		string SQL = @"UPDATE PEC_PEDIDO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						PEDIDO = :Pedido,
						OBSERVACAO_PADRAO = :ObservacaoPadrao,
						DTA_DISTRIBUICAO = :DtaDistribuicao,
						TIPO = :Tipo,
						CONDICAO = :Condicao,
						CLIENTE = :Cliente,
						DTA_EMISSAO = :DtaEmissao,
						SITUACAO = :Situacao,
						VIA_TRANSPORTE = :ViaTransporte,
						DTA_TRANSMISSAO = :DtaTransmissao,
						NUM_TRANSMISSAO = :NumTransmissao,
						COMPRADOR = :Comprador,
						VENDEDOR = :Vendedor,
						PGTO_48HS = :Pgto48hs,
						TRANSMITIR = :Transmitir,
						CHASSI_ZENTEMEX = :ChassiZentemex,
						KM_ZENTEMEX = :KmZentemex,
						SG_ZENTEMEX = :SgZentemex,
						TRANSPORTADORA_ZENTEMEX = :TransportadoraZentemex,
						TIPO_PEDIDO_VW = :TipoPedidoVw,
						PEDIDO_MONTADORA = :PedidoMontadora,
						MOTIVO = :Motivo,
						DTA_PREVISTA_ENTREGA = :DtaPrevistaEntrega,
						USUARIO = :Usuario,
						PEDIDO_DSH = :PedidoDsh,
						TIPO_PEDIDO_PLR = :TipoPedidoPlr,
						NUMERO_OS = :NumeroOs,
						TIPO_PEDIDO_SELROZO = :TipoPedidoSelrozo,
						PEDIDO_SELROZO = :PedidoSelrozo,
						COTACAO_GESTAO = :CotacaoGestao,
						NUMERO_COTACAO_COMLINK = :NumeroCotacaoComlink,
						PEDIDO_DIMS = :PedidoDims,
						TIPO_PEDIDO_SCANIA = :TipoPedidoScania,
						SCA_OBSERVACAO = :ScaObservacao,
						TIPO_PEDIDO_RIM = :TipoPedidoRim,
						TIPO_SOLICITACAO_RIM = :TipoSolicitacaoRim
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PEDIDO = :OriginalPedido";

		try
		{
			// PecPedidoUpdateModel combines the new values from registro with the original key
			// from identificadorRegistro, which supplies the :OriginalEmpresa, :OriginalRevenda
			// and :OriginalPedido parameters.
			if (DbContext.Execute(SQL, new PecPedidoUpdateModel(registro, identificadorRegistro), transaction) > 0)
			{
				// AtualizaOrdemCompra runs inside the try, so its failures are also wrapped in the
				// BeltaroException below.
				if (registroOrdemCompra != null)
				{
					AtualizaOrdemCompra(registroOrdemCompra, toySugestaoModulo, transaction);
				}

				return "Registro atualizado com sucesso";
			}
			else
			{
				return "Nenhum registro foi atualizado";
			}
		}
		catch (Exception ex)
		{
			// Any database failure is rethrown as BeltaroException, with the full inner exception
			// text added to the message.
			throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
		}
	}

    /// <summary>
    /// Changes only the SITUACAO column and writes a change log entry that compares the order
    /// before and after the change.
    /// </summary>
    public string AlteraSituacaoPedido(int empresa, int revenda, string pedido, char situacao, IDbTransaction transaction = null)
    {
        //Busca um objeto com os dados ATUAIS do registro
        var objetoOriginal = ObterPedido(empresa, revenda, pedido);

        // The order is read a second time to get a separate object, so the first one keeps the old
        // values for the log while this one carries the new status. Neither read uses the
        // transaction.
        var objetoModificado = ObterPedido(empresa, revenda, pedido);
        objetoModificado.Situacao = situacao;

        const string SQL = @"UPDATE pec_pedido SET SITUACAO = :situacao 
						WHERE EMPRESA = :empresa
							AND REVENDA = :revenda
							AND PEDIDO = :pedido ";

        try
        {
            // The parameter names in the anonymous object match the lowercase placeholders in the
            // SQL.
            if (DbContext.Execute(SQL, new { empresa, revenda, pedido, situacao }, transaction) > 0)
            {
                // The log is written only when a row was updated. The key text joins the three
                // values, for example empresa 1, revenda 2 and pedido "A10" give "1-2-A10".
                // Because this call sits inside the try, a logging failure is also wrapped in
                // BeltaroException.
                _funcoesGerais.GravaLogAlteracao(empresa, revenda, "A", "PEC_PEDIDO",
                 $"{empresa}-{revenda}-{pedido}", objetoOriginal, objetoModificado);

                return "Registro atualizado com sucesso";
            }
            else
            {
                return "Nenhum registro foi atualizado";
            }

        }
        catch (Exception ex)
        {
            throw new BeltaroException("Erro ao atualizar registro na tabela 'pec_pedido'."
            + "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
        }

    }

    /// <summary>
    /// Deletes one order by its key and reports the number of rows removed. Database errors are
    /// wrapped in a BeltaroException that includes the inner exception text.
    /// </summary>
    public string ExcluiRegistroPecPedido(int Empresa, int Revenda, string Pedido, IDbTransaction transaction = null)
    {
        //monta SQL
        var SQL = @"DELETE FROM PEC_PEDIDO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido";

        try
        {
            var rowsaffected = DbContext.Execute(SQL, new PecPedidoModel { Empresa = Empresa, Revenda = Revenda, Pedido = Pedido }, transaction);

            if (rowsaffected > 0)
            {
                // Example: one deleted row gives "1 registro(s) excluído(s) com sucesso".
                return rowsaffected.ToString() + " registro(s) excluído(s) com sucesso";
            }
            else
            {
                return "Nenhum registro foi excluído.";
            }
        }
        catch (Exception ex)
        {
            throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_PEDIDO'." + ex.ToString());
        }
    }

    /// <summary>
    /// Reads SITUACAO as an integer; the codes used elsewhere in this class are 0, 1, 2 and 9.
    /// </summary>
    public int VerificaSituacaoPedido(int empresa, int revenda, string pedido)
    {
        var retorno = DbContext.ObterScalar<int>(@"SELECT SITUACAO FROM PEC_PEDIDO 
												   WHERE EMPRESA = :empresa 
													   AND REVENDA = :revenda 
													   AND Pedido  = :pedido", new { empresa, revenda, pedido });

        // Any negative value read is reported as -1; zero and positive values are returned
        // unchanged.
        if (retorno < 0)
        {
            return -1;
        }

        return retorno;
    }

    /// <summary>
    /// Builds the printed report as bytes by running RelatorioImpressaoPedidoPecaModulo on the
    /// given model.
    /// </summary>
    public byte[] GerarImpressaoPedidoPeca(ImpressaoPedidoPecaModel model)
    {
        RelatorioImpressaoPedidoPecaModulo modulo = new RelatorioImpressaoPedidoPecaModulo(model);
        var dadosRelatorio = modulo.GeraRelatorio();

        return dadosRelatorio;
    }
    /// <summary>
    /// Returns the computed print data rather than a rendered report; the work is done in
    /// GerarImpressaoPedido.
    /// </summary>
    public ResultadoImpressaoPedidoPecaModel ImpressaoPedidoPeca(ImpressaoPedidoPecaModel model)
    {
        return GerarImpressaoPedido(model);
    }
    /// <summary>
    /// Builds the value-type options for printing. The numbers 0, 1 and 2 are the ones
    /// CalculaValoresPedidos reads from model.TipoValor to decide how each line is priced.
    /// </summary>
    public ImpressaoPedidoPecaRetornaDadosIniciaisModel RetornaDadosIniciaisImpressaoPedido(int empresa, int revenda)
    {
        var retorno = new ImpressaoPedidoPecaRetornaDadosIniciaisModel();

        var custoReposicao = new TipoValorImprimirModel() { Valor = 0, Descricao = "Custo Reposição" };
        retorno.TipoValorImprimir.Add(custoReposicao);

        var valorInformado = new TipoValorImprimirModel() { Valor = 1, Descricao = "Valor Informado" };
        retorno.TipoValorImprimir.Add(valorInformado);

        string marca = GerMarcaModulo.ObterMarca(empresa, revenda);

        // Only Ford and GM branches get option 2, and both brands use the same value 2 with a
        // different label. Other brands get options 0 and 1 only.
        if (CNPMarcas.VerificaMarca(marca, "FORD"))
        {
            var custoFord = new TipoValorImprimirModel() { Valor = 2, Descricao = "Custo Ford" };
            retorno.TipoValorImprimir.Add(custoFord);
        }
        else if (CNPMarcas.VerificaMarca(marca, "GM"))
        {
            var custoGm = new TipoValorImprimirModel() { Valor = 2, Descricao = "Custo GM" };
            retorno.TipoValorImprimir.Add(custoGm);
        }

        return retorno;
    }
    /// <summary>
    /// Deletes one order by key with no wrapping or result check; a database error reaches the
    /// caller unchanged.
    /// </summary>
    public void DeletaPedidosTabelaPecPedido(int Empresa, int Revenda, string Pedido, IDbTransaction transaction = null)
    {
        var SQL = @" delete from PEC_PEDIDO
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda 
                          and PEDIDO = :Pedido ";

        DbContext.Execute(SQL, new { Empresa, Revenda, Pedido }, transaction);
    }
    /// <summary>
    /// Loads the header data for the printed order: client, carrier, payment condition, branch
    /// names and the name of the printing user.
    /// </summary>
    public RelatorioImpressaoPedidoPecaDadosPedidoModel RetornaDadosIniciaisImpressaoPedido(int empresa, int revenda, string pedido, int usuario, IDbTransaction transaction = null)
    {
        // GER_USUARIO is listed with a comma and filtered only by usuario, so its single user row
        // is combined with the order row. The client and branch are inner joins, so the order must
        // have both, while the carrier and payment condition are left joins and may come back
        // null.
        var SQL = @"   select P.CLIENTE            as Cliente,
                               C.NOME               as Nome,
                               P.TRANSPORTADORA_ZENTEMEX as Transportadora,
                               T.NOME               as NomeTransportadora,
                               FCP.DES_CONDICAO     as DesCondicao,
                               GR.RAZAO_SOCIAL      as NomeRazaoSocial,
                               GR.NOME_FANTASIA     as NomeEmpresa,
                               GU.NOME              as NomeUsuario
                          from GER_USUARIO GU, PEC_PEDIDO P
                          left join FAT_CLIENTE T on (T.CLIENTE = P.TRANSPORTADORA_ZENTEMEX)
                          left join FAT_CONDICAO_PAGAMENTO FCP on (FCP.EMPRESA = P.EMPRESA and
                                                                   FCP.CONDICAO = P.CONDICAO)
                         inner join FAT_CLIENTE C on (C.CLIENTE = P.CLIENTE)
                         inner join GER_REVENDA GR on (GR.EMPRESA = P.EMPRESA and
                                                       GR.REVENDA = P.REVENDA)
                          where P.EMPRESA      = :empresa
                            and P.REVENDA      = :revenda
                            and P.PEDIDO       = :pedido
                            and GU.USUARIO     = :usuario";

        return DbContext.Obter<RelatorioImpressaoPedidoPecaDadosPedidoModel>(SQL, new { empresa, revenda, pedido, usuario }, transaction);
    }

    /// <summary>
    /// Loads the order items, then the header, then computes values and totals, and returns all
    /// three in one result.
    /// </summary>
    public MelveLin.DTO.Models.Pecas.ResultadoImpressaoPedidoPecaModel GerarImpressaoPedido(MelveLin.DTO.Models.Pecas.ImpressaoPedidoPecaModel model)
    {
        var listaPecasPedidos = _pecItemPedidoModulo.RetornaListaPedidos(model.Empresa, model.Revenda, model.NroPedido, model.SequenciaOrdenacao);

        // Only a null list stops the report. An empty list goes on and yields zero totals and
        // empty summaries.
        if (listaPecasPedidos == null)
        {
            throw new BeltaroException("O pedido informado não foi encontrado. Não é possível gerar o relatório de pedidos.");
        }


        // The header lookup runs without a transaction, and its result is attached as is, even
        // when it is null.
        var dadosPedido = RetornaDadosIniciaisImpressaoPedido(model.Empresa, model.Revenda, model.NroPedido, model.Usuario);

        var retorno = CalculaValoresPedidos(model, listaPecasPedidos);
        retorno.DadosPedido = dadosPedido;

        return retorno;
    }

    /// <summary>
    /// Prices every line by model.TipoValor, accumulates totals, and, when requested, groups lines
    /// by supplier and by economic lot. The items in listaPecasPedidos are changed in place and
    /// also returned in the result.
    /// </summary>
    private ResultadoImpressaoPedidoPecaModel CalculaValoresPedidos(ImpressaoPedidoPecaModel model, List<MelveLin.DTO.Models.Pecas.RelatorioImpressaoPedidoPecaDadosPecasPedidoModel> listaPecasPedidos)
    {
        var retorno = new MelveLin.DTO.Models.Pecas.ResultadoImpressaoPedidoPecaModel();
        string marca = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);

        List<MelveLin.DTO.Models.Pecas.RelatorioImpressaoPedidoPecaResumoValorMinimoModel> listaResumoValorMinimoFornecedor = new List<MelveLin.DTO.Models.Pecas.RelatorioImpressaoPedidoPecaResumoValorMinimoModel>();
        List<MelveLin.DTO.Models.Pecas.RelatorioImpressaoPedidoPecaResumoLoteModel> listaResumoLotesEconomicos = new List<MelveLin.DTO.Models.Pecas.RelatorioImpressaoPedidoPecaResumoLoteModel>();

        decimal ValTotalUnitario = 0;
        decimal ValorUnitario = 0;
        decimal ValTotal = 0;
        decimal ValTotalLinha = 0;
        decimal ValorTotalIpi = 0;
        decimal TotalIpiLinha = 0;
        decimal ValorDesconto = 0;
        decimal ValorDescontoLinha = 0;
        int TotalQtde = 0;

        // These locals are new instances for this call; this _funcoesGerais shadows the class
        // field of the same name.
        FuncoesGerais _funcoesGerais = new FuncoesGerais();
        PecItemEstoqueModulo _pecItemEstoque = new PecItemEstoqueModulo();

        foreach (var item in listaPecasPedidos)
        {
            // Value types 0 and 1 apply to any brand. Any other value falls to the brand-specific
            // branches below, Ford first and then all other brands.
            if (model.TipoValor == 0) // Se Tipo do Valor é igual a Custo Reposição
            {
                ValorUnitario = Convert.ToDecimal(_funcoesGerais.CalculaCustoReposicao(
                    model.Empresa, model.Revenda, item.ItemEstoque));
            }
            else if (model.TipoValor == 1) // Se Tipo do Valor é igual a Valor Informado
            {
                ValorUnitario = item.PrecoUnitario.HasValue ? item.PrecoUnitario.Value : 0;
            }
            else if (CNPMarcas.VerificaMarca(marca, "FORD"))
            {
                // For Ford the lot percentage is passed into the fidelity cost calculation, with 0
                // used when PercLote is null.
                ValorUnitario = _pecItemEstoque.CalculaCustoFidelidade(
                    model.Empresa,
                    model.Revenda,
                    item.ItemEstoque,
                    item.PercLote != null ? item.PercLote.Value : 0);
            }
            else
            {
                // For other brands, the alternative factory price is used. It is 0 when no
                // price row exists.
                var preco = new PecItemEstoqueModulo().ObtemPrecosFabricaItemEstoque(0, item.Empresa, item.ItemEstoque);

                if (preco != null)
                {
                    ValorUnitario = preco.Alternativo.HasValue ? preco.Alternativo.Value : 0;
                }
                else
                {
                    ValorUnitario = 0;
                }

                // In this branch the lot percentage is taken off the unit value here. Example:
                // alternative price 100.00 with PercLote 10 gives 100.00 - 10.00 = 90.00.
                if (item.PercLote != null)
                {
                    ValorUnitario -= ValorUnitario * (Convert.ToDecimal(item.PercLote != null ? item.PercLote.Value : 0) / 100);
                }
            }

            // This sums the unit values without quantity, so it is not the order total.
            ValTotalUnitario += ValorUnitario;

            // Example: unit 90.00 times quantity 3 gives a line total of 270.00, which becomes
            // CustoTotal and feeds the supplier summary.
            ValTotalLinha = ValorUnitario * item.Qtde;
            ValTotalLinha = CNPUtils.RoundToCNPDecimal(ValTotalLinha, -2);

            // Each line is rounded before it is added, so the grand total is a sum of rounded line
            // values rather than one rounded sum.
            ValTotal += CNPUtils.RoundToCNPDecimal(ValTotalLinha, -2);

            // IPI is unit value times rate divided by 100 times quantity. Example: 90.00 at 10
            // percent with quantity 3 gives 27.00.
            TotalIpiLinha = ValorUnitario * Convert.ToDecimal(item.AliquotaIpi) / 100 * item.Qtde;
            TotalIpiLinha = CNPUtils.RoundToCNPDecimal(TotalIpiLinha, -2);

            // The rounded IPI of each line is added, in the same way as the line totals.
            ValorTotalIpi += TotalIpiLinha;

            // The discount is the percentage of the unit value multiplied by quantity. Example:
            // unit 90.00 with 10 percent and quantity 1 gives 9.00 for the whole line.
            ValorDescontoLinha = ValorUnitario * Convert.ToDecimal(item.PercLote != null ? item.PercLote.Value : 0) / 100 * item.Qtde;
            // The line discount is rounded before it is added to ValorDesconto, in the same way as
            // the line totals and IPI.
            ValorDescontoLinha = CNPUtils.RoundToCNPDecimal(ValorDescontoLinha, -2);

            ValorDesconto += ValorDescontoLinha;


            // TotalQtde counts units across all lines, not the number of lines.
            TotalQtde += item.Qtde;

            // The computed values are written back onto each item, so the item list returned in
            // the result carries them.
            item.CustoUnitario = ValorUnitario;
            item.CustoTotal = ValTotalLinha;
            
            if (item.Fornecedor != null)
            {
                // The supplier code is cut with CNPUtils.Copy(…, 0, 2) before the grouping below,
                // so the supplier summary groups on this shortened code and looks up the supplier
                // with it.
                item.Fornecedor = item.Fornecedor != null ? CNPUtils.Copy(item.Fornecedor, 0, 2) : item.Fornecedor;
            }
            
            // When this flag is off, the list stays empty and CalculaValoresValorMinimo returns it
            // empty.
            if (model.ResumoValorMinimoFornecedor)
            {
                // Lines with the same company and supplier share one summary entry whose value is
                // the sum of their line totals, for example two lines of 270.00 and 30.00 give
                // 300.00.
                var resumoValorMinimoFornecedorAUX = listaResumoValorMinimoFornecedor.Find(x => x.Empresa == item.Empresa && x.Fornecedor == item.Fornecedor);

                if (resumoValorMinimoFornecedorAUX == null)
                {
                    var resumoValorMinimoFornecedor = new RelatorioImpressaoPedidoPecaResumoValorMinimoModel()
                    {
                        Empresa = item.Empresa,
                        Fornecedor = item.Fornecedor,
                        ValPedido = ValTotalLinha
                    };

                    listaResumoValorMinimoFornecedor.Add(resumoValorMinimoFornecedor);
                }
                else
                {
                    resumoValorMinimoFornecedorAUX.ValPedido += ValTotalLinha;
                }
            }

            // Lines are grouped by company and economic lot, and their quantities are summed, for
            // example 5 and 7 give 12; that sum decides the discount tier in CalculaValoresLote.
            if (model.ResumoLoteEconomico)
            {
                var resumoLotesEconomicosAUX = listaResumoLotesEconomicos.Find(x => x.Empresa == item.Empresa && x.LoteEconomico == item.LoteEconomico);

                if (resumoLotesEconomicosAUX == null)
                {
                    var resumoLotesEconomicos = new RelatorioImpressaoPedidoPecaResumoLoteModel()
                    {
                        Empresa = item.Empresa,
                        LoteEconomico = item.LoteEconomico,
                        QtdPedida = item.Qtde
                    };

                    listaResumoLotesEconomicos.Add(resumoLotesEconomicos);
                }
                else
                {
                    resumoLotesEconomicosAUX.QtdPedida += item.Qtde;
                }
            }
        }

        retorno.Totalizador.ValTotalUnitario = ValTotalUnitario;
        retorno.Totalizador.ValTotal = ValTotal;
        retorno.Totalizador.TotalIpi = ValorTotalIpi;
        retorno.Totalizador.TotalDesconto = ValorDesconto;
        // Net total is gross plus IPI minus discount. Example: 270.00 + 27.00 - 13.50 = 283.50.
        retorno.Totalizador.TotalLiquido = ValTotal + ValorTotalIpi - ValorDesconto;
        retorno.Totalizador.TotalQtde = TotalQtde;

        // Both summaries are completed only after the loop, so each supplier or lot is looked up
        // once no matter how many lines it has.
        retorno.ListaResumoValorMinimo = CalculaValoresValorMinimo(listaResumoValorMinimoFornecedor);
        retorno.ListaResumoLote = CalculaValoresLote(model, listaResumoLotesEconomicos, marca);
        retorno.ListaPecasPedidos = listaPecasPedidos;

        return retorno;
    }

    /// <summary>
    /// For each supplier group it fills the supplier description and the minimum order value, so
    /// the report can compare ValPedido against that minimum.
    /// </summary>
    private List<RelatorioImpressaoPedidoPecaResumoValorMinimoModel> CalculaValoresValorMinimo(List<RelatorioImpressaoPedidoPecaResumoValorMinimoModel> listaPecasPedidos)
    {
        foreach (var item in listaPecasPedidos)
        {
            var forFornecedorModel = _forFornecedorModulo.ObterRegistroForFornecedor(new ForFornecedorBaseModel()
            {
                Empresa = item.Empresa,
                CodFornecedor = item.Fornecedor
            });

            // When the supplier is not found, ValMinimoPedido keeps its existing value.
            if (forFornecedorModel != null)
            {
                item.DesFornecedor = forFornecedorModel.DesFornecedor;
                item.ValMinimoPedido = forFornecedorModel.ValMinimoPedido;
            }

            // A missing supplier or one with an empty description is shown with a fixed
            // placeholder text.
            if (string.IsNullOrEmpty(item.DesFornecedor))
            {
                item.DesFornecedor = "FORNECEDOR NÃO INFORMADO";
            }
        }

        return listaPecasPedidos;
    }


    /// <summary>
    /// For each lot group it finds the discount tier reached by the summed quantity and sets the
    /// lot description and discount percentage. Brands other than Ford and GM get the description
    /// with a discount of 0.
    /// </summary>
    private List<RelatorioImpressaoPedidoPecaResumoLoteModel> CalculaValoresLote(ImpressaoPedidoPecaModel model, List<RelatorioImpressaoPedidoPecaResumoLoteModel> listaPecasPedidos, string marca)
    {
        PecLotesEconomicosModulo _pecLotesEconomicos = new PecLotesEconomicosModulo();

        double porcDesconto;

        foreach (var item in listaPecasPedidos)
        {
            // Reset for each lot so a tier found for one lot never carries over to the next.
            porcDesconto = 0;

            var parametrosLotesEconomicos = _pecLotesEconomicos.GetMntLotesEconomicoPeca(item.Empresa, item.LoteEconomico);

            var qtdPedidaLote = item.QtdPedida;

            if (parametrosLotesEconomicos != null)
            {
                if (CNPMarcas.VerificaMarca(marca, "FORD"))
                {
                    // Ford uses half-open bands. Example: with quantities 10, 20, 50 and 100, a
                    // summed quantity of 25 falls in [20, 50) and gets desconto2, while 9 matches
                    // no band and keeps 0.
                    if (qtdPedidaLote >= parametrosLotesEconomicos.quantidade1 && qtdPedidaLote < parametrosLotesEconomicos.quantidade2)
                    {
                        porcDesconto = parametrosLotesEconomicos.desconto1 != null ? parametrosLotesEconomicos.desconto1.Value : 0;
                    }
                    else if (qtdPedidaLote >= parametrosLotesEconomicos.quantidade2 && qtdPedidaLote < parametrosLotesEconomicos.quantidade3)
                    {
                        porcDesconto = parametrosLotesEconomicos.desconto2 != null ? parametrosLotesEconomicos.desconto2.Value : 0;
                    }
                    else if (qtdPedidaLote >= parametrosLotesEconomicos.quantidade3 && qtdPedidaLote < parametrosLotesEconomicos.quantidade4)
                    {
                        porcDesconto = parametrosLotesEconomicos.desconto3 != null ? parametrosLotesEconomicos.desconto3.Value : 0;
                    }
                    else if (qtdPedidaLote >= parametrosLotesEconomicos.quantidade4)
                    {
                        porcDesconto = parametrosLotesEconomicos.desconto4 != null ? parametrosLotesEconomicos.desconto4.Value : 0;
                    }
                }
                else if (CNPMarcas.VerificaMarca(marca, "GM"))
                {
                    // GM checks every tier in ascending order and the last one reached wins.
                    // Example: with tier 1 at 10 and tier 2 at 50, a quantity of 60 meets both and
                    // ends with desconto2. Null thresholds are skipped.
                    if (parametrosLotesEconomicos.quantidade1 != null && qtdPedidaLote >= parametrosLotesEconomicos.quantidade1)
                    {
                        porcDesconto = parametrosLotesEconomicos.desconto1 != null ? parametrosLotesEconomicos.desconto1.Value : 0;
                    }

                    if (parametrosLotesEconomicos.quantidade2 != null && qtdPedidaLote >= parametrosLotesEconomicos.quantidade2)
                    {
                        porcDesconto = parametrosLotesEconomicos.desconto2 != null ? parametrosLotesEconomicos.desconto2.Value : 0;
                    }

                    if (parametrosLotesEconomicos.quantidade3 != null && qtdPedidaLote >= parametrosLotesEconomicos.quantidade3)
                    {
                        porcDesconto = parametrosLotesEconomicos.desconto3 != null ? parametrosLotesEconomicos.desconto3.Value : 0;
                    }

                    if (parametrosLotesEconomicos.quantidade4 != null && qtdPedidaLote >= parametrosLotesEconomicos.quantidade4)
                    {
                        porcDesconto = parametrosLotesEconomicos.desconto4 != null ? parametrosLotesEconomicos.desconto4.Value : 0;
                    }

                    // The fifth tier needs both the quantity and a count of multibrand items in
                    // this lot of the order that reaches quantidadeMultimarcas. If the count falls
                    // short, the discount from a lower tier stays in place.
                    if (parametrosLotesEconomicos.quantidade5 != null && qtdPedidaLote >= parametrosLotesEconomicos.quantidade5)
                    {
                        var itensMultimarcas = _pecItemPedidoModulo.BuscaItensMultimarcas(model.Empresa, model.Revenda, model.NroPedido, item.LoteEconomico);
                        if (itensMultimarcas >= parametrosLotesEconomicos.quantidadeMultimarcas)
                        {
                            porcDesconto = parametrosLotesEconomicos.desconto5 != null ? parametrosLotesEconomicos.desconto5.Value : 0;
                        }
                    }

                }

                item.DesLoteEconomico = parametrosLotesEconomicos.desLote;
                // The discount is computed as a double and stored as a decimal.
                item.PerDesconto = Convert.ToDecimal(porcDesconto);
            }

            // This also covers lots with no parameter row, since their description was never set.
            if (string.IsNullOrEmpty(item.DesLoteEconomico))
            {
                item.DesLoteEconomico = "LOTE ECONÔMICO NÃO INFORMADO";
            }
        }

        return listaPecasPedidos;
    }

    /// <summary>
    /// Lists orders for the cancel screen using whichever filters are set. The query is built
    /// first, then validated, and at least one filter is required or a BeltaroException is thrown.
    /// </summary>
    public List<PecPedidoCancelarModel> ListarPedidos(PecPedidoFiltroModel filtro)
    {
        const string SQL = @"SELECT EMPRESA Empresa,
							REVENDA Revenda,
							PEDIDO Pedido,							
							COMPRADOR Comprador,
							VENDEDOR Vendedor
						FROM pec_pedido  
						WHERE 
							EMPRESA = :Empresa 
							AND REVENDA = :Revenda";

        var SQLRetorno = SQL;

        // A percent sign is appended to the caller's filter object, making a prefix match, for
        // example "123" becomes "123%". The filter object stays changed after the call.
        if (!string.IsNullOrEmpty(filtro.Pedido))
        {
            filtro.Pedido += "%";
            SQLRetorno += " AND PEDIDO LIKE :Pedido";
        }

        if (filtro.NaoEmitidos == 'S')
        {
            SQLRetorno += " AND DTA_EMISSAO IS NULL";
        }

        // With both dates set, the query matches the range; with only the initial date set, it
        // matches that exact date. A final date alone adds no condition.
        if (filtro.DtaEmissaoInicial != null)
        {
            if (filtro.DtaEmissaoFinal != null)
            {
                SQLRetorno += " AND DTA_EMISSAO BETWEEN :DtaEmissaoInicial AND :DtaEmissaoFinal";
            }
            else
            {
                SQLRetorno += " AND DTA_EMISSAO = :DtaEmissaoInicial";
            }
        }

        // Situation '9' is the value ListaSituacao gives to Cancelado.
        if (filtro.NaoCancelados == 'S')
        {
            SQLRetorno += " AND SITUACAO <> '9'";
        }

        SQLRetorno += " ORDER BY PEDIDO";

        // The validation runs after the SQL has been built and the Pedido filter changed, so a
        // rejected filter still leaves the "%" appended.
        if (!ValidaFiltroListaCancelar(filtro))
        {
            throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
        }

        return DbContext.ObterLista<PecPedidoCancelarModel>(SQLRetorno, filtro);
    }

    /// <summary>
    /// Returns false only when none of the four filters is set. A final date without an initial
    /// date does not count as a filter.
    /// </summary>
    public bool ValidaFiltroListaCancelar(PecPedidoFiltroModel filtro)
    {
        if (!filtro.Pedido.HasValue() && //Pedido
            filtro.NaoEmitidos != 'S' && //NaoEmitidos
            filtro.DtaEmissaoInicial == null && //DtaEmissaoInicial
            filtro.NaoCancelados != 'S') //NaoCancelados
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The numeric values 0, 1, 2 and 9 are the SITUACAO codes used by the queries in this class,
    /// and each description is the enum member name.
    /// </summary>
    public List<SituacaoPedidoModel> ListaSituacao()
    {
        var retorno = new List<SituacaoPedidoModel>();

        var aberto = new SituacaoPedidoModel() { Valor = 0, Descricao = SituacaoPedidoEnum.Aberto.ToString() };
        retorno.Add(aberto);

        var fechado = new SituacaoPedidoModel() { Valor = 1, Descricao = SituacaoPedidoEnum.Fechado.ToString() };
        retorno.Add(fechado);

        var faturado = new SituacaoPedidoModel() { Valor = 2, Descricao = SituacaoPedidoEnum.Faturado.ToString() };
        retorno.Add(faturado);

        var cancelado = new SituacaoPedidoModel() { Valor = 9, Descricao = SituacaoPedidoEnum.Cancelado.ToString() };
        retorno.Add(cancelado);

        return retorno;
    }

    /// <summary>
    /// Valor comes from ObterDescricao on each enum member and Descricao from its name, giving four
    /// fixed options in the order shown.
    /// </summary>
    public List<ViaTransportePedidoModel> ListarViaTransporte()
    {
        var retorno = new List<ViaTransportePedidoModel>();

        var terrestre = new ViaTransportePedidoModel() { Valor = ViaTransportePedidoEnum.Terrestre.ObterDescricao(), Descricao = ViaTransportePedidoEnum.Terrestre.ToString() };
        retorno.Add(terrestre);

        var aerea = new ViaTransportePedidoModel() { Valor = ViaTransportePedidoEnum.Aerea.ObterDescricao(), Descricao = ViaTransportePedidoEnum.Aerea.ToString() };
        retorno.Add(aerea);

        var maritima = new ViaTransportePedidoModel() { Valor = ViaTransportePedidoEnum.Maritima.ObterDescricao(), Descricao = ViaTransportePedidoEnum.Maritima.ToString() };
        retorno.Add(maritima);

        var outros = new ViaTransportePedidoModel() { Valor = ViaTransportePedidoEnum.Outros.ObterDescricao(), Descricao = ViaTransportePedidoEnum.Outros.ToString() };
        retorno.Add(outros);

        return retorno;
    }

    /// <summary>
    /// Returns the service order number stored on the order, read as nullable so that a null
    /// NUMERO_OS comes back as null.
    /// </summary>
    public int? RetornaNumeroOSPedido(int empresa, int revenda, string pedido)
    {
        var sqlRetorno = @" Select NUMERO_OS from PEC_PEDIDO
                                                where EMPRESA = :empresa
                                                  and REVENDA = :revenda
                                                  and PEDIDO = :pedido ";

        return DbContext.ObterScalar<int?>(sqlRetorno, new { empresa, revenda, pedido });
    }

    /// <summary>
    /// Looks for an open order of the given client that contains the stock item. Item situations
    /// '3' and '9' are excluded, and ordering by the item issue date puts the earliest match first.
    /// </summary>
    public string RetornaPedidoPecaCliente(int empresa, int revenda, int itemEstoque, int cliente)
    {
        var sqlRetorno = @" Select PIP.PEDIDO from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PPE
                                            where PIP.EMPRESA      = :empresa
                                              and PIP.REVENDA      = :revenda
                                              and PIP.ITEM_ESTOQUE = :itemEstoque
                                              and PIP.SITUACAO    not in ('3', '9')
                                              and PIP.EMPRESA     = PPE.EMPRESA
                                              and PIP.REVENDA     = PPE.REVENDA
                                              and PIP.PEDIDO      = PPE.PEDIDO
                                              and PPE.CLIENTE     = :cliente
                                            order by PIP.DTA_EMISSAO  ";

        return DbContext.ObterScalar<string>(sqlRetorno, new { empresa, revenda, itemEstoque, cliente });
    }

    /// <summary>
    /// Same as RetornaPedidoPecaCliente but without the join to PEC_PEDIDO, so orders of any client
    /// are considered.
    /// </summary>
    public string RetornaPedidoPeca(int empresa, int revenda, int itemEstoque)
    {
        var sqlRetorno = @" Select PIP.PEDIDO from PEC_ITEM_PEDIDO PIP
                                            where PIP.EMPRESA      = :empresa
                                              and PIP.REVENDA      = :revenda
                                              and PIP.ITEM_ESTOQUE = :itemEstoque
                                              and PIP.SITUACAO not in ('3', '9')
                                            order by PIP.DTA_EMISSAO ";

        return DbContext.ObterScalar<string>(sqlRetorno, new { empresa, revenda, itemEstoque });
    }

    /// <summary>
    /// Lists orders that are in situation '0', already issued, not yet transmitted and marked to be
    /// transmitted.
    /// </summary>
    public List<PecPedidoNaoTransmitidosModel> ObterListaPecPedidoNaoTransmitidas(int empresa, int revenda)
    {
        var SQL = @"SELECT
									EMPRESA Empresa,
									REVENDA Revenda,
									PEDIDO Pedido,
									DTA_EMISSAO DtaEmissao,
									COMPRADOR Comprador,
									VENDEDOR Vendedor,
									NUM_TRANSMISSAO NumTransmissao,
									DTA_TRANSMISSAO DtaTransmissao
								FROM
									PEC_PEDIDO
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND SITUACAO = '0'
									AND DTA_EMISSAO IS NOT NULL
									AND DTA_TRANSMISSAO IS NULL
									AND TRANSMITIR = 'S'";

        return DbContext.ObterLista<PecPedidoNaoTransmitidosModel>(SQL, new { empresa, revenda });
    }

    /// <summary>
    /// Stores the transmission number and stamps the transmission date, which removes the order
    /// from ObterListaPecPedidoNaoTransmitidas since that list requires a null DTA_TRANSMISSAO.
    /// </summary>
    public void AtualizaNumTransmissao(int empresa, int revenda, int numTransmissao, string pedido, IDbTransaction transaction = null)
    {
        var SQL = @"UPDATE
									PEC_PEDIDO
								SET
									NUM_TRANSMISSAO = :NumTransmissao,
									DTA_TRANSMISSAO = :DtaTransmissao
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND PEDIDO = :Pedido";

        // The date is DateTime.Now, the local clock of the application server rather than the
        // database clock.
        DbContext.Execute(SQL, new { empresa, revenda, pedido, numTransmissao, DtaTransmissao = DateTime.Now }, transaction);
    }

    /// <summary>
    /// OrdensCompra is a comma-separated list of purchase order numbers, and each one is processed
    /// in turn for the same order.
    /// </summary>
    public void AtualizaOrdemCompra(AtualizaOrdemCompraModel model, MelveLin.DTO.Interfaces.IToySugestaoModulo toySugestaoModulo, IDbTransaction transaction = null)
    {
        // Convert.ToInt32 below accepts surrounding spaces such as "12, 15", but an empty entry
        // such as "12,,15" throws a FormatException partway through the loop.
        var ordernsRetorno = model.OrdensCompra.Split(",").ToList();
        string res = "";


        foreach (var ordem in ordernsRetorno)
        {
            // res is passed by reference, so each call receives the text left by the call before
            // it.
            new ManutencaoPedidoModulo().ProcessaOrdemCompra(model.Empresa, model.Revenda, model.Pedido, model.Menu,
                            Convert.ToInt32(ordem), model.RevendaCompra, ref res);

            // The Selrozo suggestion status is updated inside the loop, so it runs once for each
            // purchase order in the list.
            if (model.SugestaoSelrozo.GetValueOrDefault(0) > 0)
            {
                toySugestaoModulo.AtualizaStatus(model.Empresa, model.Revenda, model.SugestaoSelrozo.Value, model.Pedido, transaction);
            }
        }


    }
}
