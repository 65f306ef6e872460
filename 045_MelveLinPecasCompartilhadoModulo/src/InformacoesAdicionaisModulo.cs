/*
 * Reads and writes the additional invoicing data of one attendance: a single FAT_DADO_ADICIONAL
 * row keyed by empresa, revenda, contato and an origin character, plus its packaging rows in
 * FAT_DADOS_ADIC_EMBALAGEM. The constructor that takes an attendance derives Origem and can run
 * state checks first. Every later query that appends ObterFiltroSql depends on that Origem.
 * ObterDadosInformacoesAdicionais creates the row on first read, and most other methods are
 * select/update pairs that each touch a few columns of that row. The transport-volume methods
 * recompute packaging weight, gross weight and volume count, and write them back each time they
 * run.
 */
#nullable enable
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using static MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo;

namespace MelveLin.Pecas.Compartilhado.Modulos;

/// <summary>
/// Every statement built with ObterFiltroSql, and the packaging insert, delete and select, embed
/// Origem. An instance made with the parameterless constructor therefore uses the default char
/// until Origem is assigned.
/// </summary>
public class InformacoesAdicionaisModulo : BaseModulo
{
    /// <summary>
    /// Origin character written as a quoted literal into WHERE clauses and INSERT statements; the
    /// attendance constructor sets it.
    /// </summary>
    public char Origem { get; set; }
    /// <summary>
    /// Helper used only by TestaInformacoesAdicionais to run the attendance-state checks.
    /// </summary>
    private readonly SelPecaPaiSelectionModulo selPecaPai = new();

    public InformacoesAdicionaisModulo()
    {
    }

    /// <summary>
    /// Origem is resolved before the checks, so it is already set by the time any check runs. Pass
    /// validaAtendimento as false to build an instance without running those checks; whatever they
    /// do on failure then happens inside the constructor.
    /// </summary>
    public InformacoesAdicionaisModulo(DadosIdentificacaoAtendimentoModel item, bool validaAtendimento = true)
    {
        Origem = SelPecaPaiOrigemModulo.TestaOrigem(item).RetornaOrigem();
        if (validaAtendimento)
        {
            TestaInformacoesAdicionais(item);
        }
    }

    /// <summary>
    /// Origin 90 runs only the front-of-store cashier check. Every other origin runs both the
    /// cashier check and the expedition check. The cancellation check runs for all origins, after
    /// the branch.
    /// </summary>
    private void TestaInformacoesAdicionais(DadosIdentificacaoAtendimentoModel item)
    {
        if (item.CodigoOrigem == (int)OrigemEnum.CodigoOrigem90FrenteLoja)
        {
            selPecaPai.VerificaSeJaFoiEnviadoParaFatFrenteCaixa(item.Empresa, item.Revenda, item.Contato);
        }
        else
        {
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(item.Empresa, item.Revenda, item.Contato);
            selPecaPai.VerificaSeJaFoiEnviadoParaExpedicao(item.Empresa, item.Revenda, item.Contato);
        }

        selPecaPai.VerificaSeAtendimentoFoiCancelado(item.Empresa, item.Revenda, item.Contato);
    }

    /// <summary>
    /// Builds the start of a SELECT that returns the key columns, with CodigoOrigem and Usuario
    /// written in as literal values, so the mapped model carries them back. For example,
    /// CodigoOrigem 90 and Usuario 5 produce "90 CodigoOrigem, 5 Usuario,". The text ends with a
    /// comma, so callers must append at least one column and a FROM clause.
    /// </summary>
    public string ObterSql(DadosIdentificacaoAtendimentoModel item)
    {
        return $"select EMPRESA Empresa,\n                                REVENDA Revenda,\n                                CONTATO Contato,\n                                {item.CodigoOrigem} CodigoOrigem, \n                                {item.Usuario} Usuario,";
    }

    /// <summary>
    /// Begins with a space so it can be appended straight after a table name. Empresa, Revenda and
    /// Contato are bind parameters, so the object passed with the statement must expose those three
    /// properties. ORIGEM comes from the Origem field.
    /// </summary>
    public string ObterFiltroSql()
    {
        return $" where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and ORIGEM = '{Origem}'";
    }

    /// <summary>
    /// Loads the main tab and creates its row when missing. It then fills transporter data, the DRG
    /// visibility, and the consumer and presence defaults taken from the entry transaction. Last,
    /// it adds either front-of-store volume data or the select lists, depending on CodigoOrigem.
    /// </summary>
    public InformacoesAdicionaisModel ObterDadosInformacoesAdicionais(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                @"
                                ORIGEM Origem,
                                VIA_TRANSPORTE ViaTransporte,
                                OBSERVACAO_PADRAO ObservacaoPadrao,
                                TRANSPORTADOR Transportador,
                                PLACA_TRANSPORTADOR PlacaTransportador,
                                FRETE_POR_CONTA FretePorConta,
                                VAL_FRETE ValorFrete,
                                VAL_SEGURO ValorSeguro,
                                VAL_ENCARGOS_FINANCEIROS ValorEncargosFinanceiros,
                                VAL_EMBALAGEM ValorEmbalagem,
                                INDICADOR_PRESENCA IndicadorPresenca,
                                CONSUMIDOR_FINAL ConsumidorFinal,
                                MOTIVO_DESONERACAO MotivoDesoneracao, 
                                NOTA_EMPENHO NotaEmpenho,
                                CODIGO_DRG CodigoDRG,
                                NUMERO Numero, 
                                MARCA Marca,
                                QTD_VOLUMES QuantidadeVolumes
                        from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        // The null check below treats a null result as "no row yet for this key and Origem".
        var dadoAdicional = DbContext.Obter<InformacoesAdicionaisModel>(sql, item);

        // On the first read the row is inserted with the defaults from
        // InserirDadosIniciaisFatDadoAdicional and then re-read. FretePorConta is then set to 'S'.
        // The financial charges are summed from the counter items of the attendance. SUM returns
        // null when there are no items, and the value stays null in that case. None of these
        // values are written back here.
        if (dadoAdicional is null)
        {
            InserirDadosIniciaisFatDadoAdicional(item);
            dadoAdicional = DbContext.Obter<InformacoesAdicionaisModel>(sql, item);
            dadoAdicional.FretePorConta = 'S';
            dadoAdicional.ValorEncargosFinanceiros = DbContext.ExecuteScalar<decimal?>(
                "select SUM(VAL_ENCARGOS_FINANCEIROS) from PEC_PECA_BALCAO ppb where EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato", item);
        }

        // Existing rows whose FretePorConta column is null are also shown as 'S'.
        if (dadoAdicional.FretePorConta is null)
        {
            dadoAdicional.FretePorConta = 'S';
        }

        // Fills HorarioColeta, Cidade and Uf, and CodigoANTT when a transporter is set. The same
        // instance is returned.
        dadoAdicional = DadosTransportador(dadoAdicional);

        // The revenda lookup reads the column "MARCA". CodigoDRGVisivel is set only when Origem is
        // 'G' and that value equals "RA"; otherwise the model keeps its own default.
        var ufFaturamento = GerRevendaModulo.BuscaGerRevenda(item.Empresa, item.Revenda, "MARCA");
        if(Origem == 'G' && ufFaturamento == "RA")
        {
            dadoAdicional.CodigoDRGVisivel = true;
        } 

        // VerificaTransacaoEntrada returns null when the attendance has no movement header, and
        // this block is then skipped.
        var verificaTransacao = VerificaTransacaoEntrada(item.Empresa, item.Revenda, item.Contato);

        if (verificaTransacao is not null)
        {
            // && binds tighter than ||. The test is therefore (type "E" and subtype 'D') or series
            // "DL". Either case forces ConsumidorFinal to 'S', and the presence warning text is
            // added only when GetAcrescimoPartilha returns true.
            if (verificaTransacao.TipoTransacao == "E" && verificaTransacao.SubTipoTransacao == 'D'
                || verificaTransacao.SerieNotaFiscal == "DL")
            {
                dadoAdicional.ConsumidorFinal = 'S';
                if (GerRevendaModulo.GetAcrescimoPartilha(item.Empresa, item.Revenda))
                {
                    dadoAdicional.TextoIndicaPresenca = "Muito Importante: Caso escolhas a operação <Operação Presencial>, será considerada a UF da sua Revenda, e não a UF do cliente, para buscar a referência do CFO!";
                }
            }
        }

        // For origin 90, ObterAbaDadosTransporteVolumes returns before any weight calculation or
        // write. The copied weights are the stored ones, and the collection hour, freight-by and
        // freight value fields are locked.
        if (item.CodigoOrigem == (int)OrigemEnum.CodigoOrigem90FrenteLoja)
        {
            var transportCapacity = ObterAbaDadosTransporteVolumes(item);

            dadoAdicional.EspecieVolume = transportCapacity.EspecieVolume;
            dadoAdicional.PesoLiquido = transportCapacity.PesoLiquido;
            dadoAdicional.PesoBruto = transportCapacity.PesoBruto;

            dadoAdicional.HorarioColetaDesabilitado = true;
            dadoAdicional.FretePorContaDesabilitado = true;
            dadoAdicional.ValorFreteDesabilitado = true;

            // An empty or null species falls back to "CAIXA" for display; the value is not saved
            // here.
            if (string.IsNullOrEmpty(dadoAdicional.EspecieVolume))
            {
                dadoAdicional.EspecieVolume = "CAIXA";
            }
        }
        else
        {
            // Only origins other than 90 receive these three select lists. The transport-route
            // list below is filled for every origin.
            dadoAdicional.ListaMotivoDesoneracao = EnumExtension.ObterOpcoesSelectDeEnum<MotivoDesoneracaoEnum>();
            dadoAdicional.ListaIndicadorPresenca = RetornaListaIndicadorPresenca();
            dadoAdicional.ListaObservacaoPadrao = RetornaListaObservacaoPadrao(item);
        }

        dadoAdicional.ListaViaTransporte = RetornaListaViaTransporte();

        return dadoAdicional;
    }

    /// <summary>
    /// Builds a single-choice fixed-list selector from the MotivoDesoneracaoEnum options. Fields
    /// use "." as separator and records use ",". The selecionado argument preselects entries. The
    /// list passed to SelRegistroDadosMocados names the model properties "codigo" and "descricao"
    /// that feed the two columns.
    /// </summary>
    public SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroMotivoDesoneracao(string selecionado)
    {
        SelRegistroListaFixa<SelRegistroListaFixaModel> selRegistroTb = new SelRegistroListaFixa<SelRegistroListaFixaModel>()
        {
            fChaveTipoString = false,
            fCampoChave = "Código",
            fCampoDescricao = "Motivo",
            fSeparadorCampo = ".",
            fSeparadorRegistro = ",",
            Colunas = new string[] { "Código", "Motivo" },
            fIndice = 0,
            fMultiplaEscolha = false,
            fSelecionados = selecionado
        };
        

        List<SelRegistroListaFixaModel> lista = EnumExtension.ObterOpcoesSelectDeEnum<MotivoDesoneracaoEnum>()                    
                    .ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao });

        return selRegistroTb.SelRegistroDadosMocados(lista, new List<string>() {"codigo", "descricao"}, selRegistroTb);
    }

    /// <summary>
    /// Reads QTD_VOLUMES for the fixed origin 'P', not for the Origem field. It returns null when
    /// there is no row or the column is null. The cast truncates toward zero, so 3.7 becomes 3.
    /// </summary>
    public int? ObterQuantidadeVolumeEtiqueta(DadosIdentificacaoAtendimentoModel dados)
    {
        decimal? quantidadeVolume = DbContext.ObterScalar<decimal?>(
            "SELECT QTD_VOLUMES from FAT_DADO_ADICIONAL where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and ORIGEM = 'P'", dados);

        if (quantidadeVolume is null) 
            return null;

        return (int)quantidadeVolume;
    }

    /// <summary>
    /// Transport routes from FAT_VIA_TRANSPORTE, ordered by code, as Valor/Descricao pairs.
    /// </summary>
    private List<ListaSelectModel> RetornaListaViaTransporte() => DbContext.ObterLista<ListaSelectModel>(
            "select VIA_TRANSPORTE Valor, DES_VIA_TRANSPORTE Descricao from FAT_VIA_TRANSPORTE order by VIA_TRANSPORTE"
            );

    /// <summary>
    /// Creates the row for this key and Origem with only CONSUMIDOR_FINAL (default 'N') and
    /// INDICADOR_PRESENCA (default 1, the first entry of RetornaListaIndicadorPresenca) set.
    /// ObterDadosInformacoesAdicionais calls it only after finding no row.
    /// </summary>
    public void InserirDadosIniciaisFatDadoAdicional(DadosIdentificacaoAtendimentoModel item, char consumidorFinal = 'N', int indicadorPresenca = 1)
    {
        string sql = $"INSERT INTO FAT_DADO_ADICIONAL (EMPRESA, REVENDA, CONTATO, ORIGEM, CONSUMIDOR_FINAL, INDICADOR_PRESENCA) VALUES (:Empresa, :Revenda, :Contato, '{Origem}', :consumidorFinal, :indicadorPresenca)";
        
        DbContext.ExecuteCommand(sql, 
            new {
                    empresa = item.Empresa,
                    revenda = item.Revenda,
                    contato = item.Contato,
                    consumidorFinal,
                    indicadorPresenca
                });
    }

    /// <summary>
    /// Standard observations are filtered by empresa and revenda only, not by contato or origin.
    /// </summary>
    public List<ListaSelectModel> RetornaListaObservacaoPadrao(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = "SELECT OBSERVACAO_PADRAO Valor, OBSERVACAO Descricao FROM GER_OBSERVACAO_PADRAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

        return DbContext.ObterLista<ListaSelectModel>(sql, item);
    }

    /// <summary>
    /// The codes 1, 2, 3, 4 and 9 are the values offered for INDICADOR_PRESENCA; 1 is also the
    /// default used by both insert methods.
    /// </summary>
    public List<ListaSelectModel> RetornaListaIndicadorPresenca() =>
        new List<ListaSelectModel>()
        {
            new ListaSelectModel(1, "Operação Presencial"),
            new ListaSelectModel(2, "Operação não presencial, pela internet"),
            new ListaSelectModel(3, "Operação não presencial, Teleatendimento"),
            new ListaSelectModel(4, "NFC-e em operação com entrega em domicílio"),
            new ListaSelectModel(9, "Operação não presencial, outros")
        };

    /// <summary>
    /// Starts from the client data looked up by the attendance alone. When Transportador is set, it
    /// reads that client's CODIGO_ANTT and replaces the lookup with the transporter's own data.
    /// HorarioColeta, Cidade and Uf therefore come from the transporter whenever one is chosen. The
    /// passed model is changed in place and returned.
    /// </summary>
    public InformacoesAdicionaisModel DadosTransportador(InformacoesAdicionaisModel item)
    {
        var dadoClienteTransportador = AtendimentoBalcaoModulo.BuscaDadosCliente(item.Empresa, item.Revenda, item.Contato);
        if (item.Transportador is not null)
        {
            // The bind name :Transportador is resolved from the model's Transportador property.
            item.CodigoANTT = DbContext.ExecuteScalar<string>("Select CODIGO_ANTT from FAT_CLIENTE where CLIENTE = :Transportador", item);
            dadoClienteTransportador = AtendimentoBalcaoModulo.BuscaDadosCliente(item.Empresa, item.Revenda, item.Contato, (int)item.Transportador);
        }

        item.HorarioColeta = dadoClienteTransportador.HorarioColeta;
        item.Cidade = dadoClienteTransportador.Municipio;
        item.Uf = dadoClienteTransportador.Uf;

        return item;
    }

    /// <summary>
    /// Sums item weight times quantity over the counter items of the attendance joined to stock
    /// items, with nulls counted as 0 by coalesce. For example, 1.5 × 2 plus 0.25 × 4 gives 4.0
    /// before CNPUtils.RoundToCNP is applied with -2. An empty result sums to 0.
    /// </summary>
    internal double CalculaPesoLiquido(int empresa, int revenda, long contato)
    {
        string sql = @"Select coalesce(IE.PESO_ITEM,0) PesoItem, coalesce(PEC.QUANTIDADE,0) Quantidade from PEC_ITEM_ESTOQUE IE, PEC_PECA_BALCAO PEC
                          where IE.EMPRESA = :empresa and IE.EMPRESA = PEC.EMPRESA and PEC.REVENDA  = :revenda and IE.ITEM_ESTOQUE = PEC.ITEM_ESTOQUE and PEC.ATENDE_BALCAO = :contato";
        List<PesoLiquidoModel> pesosItemQuantidade = DbContext.ObterLista<PesoLiquidoModel>(sql, new
        {
            empresa,
            revenda,
            contato
        });

        if (pesosItemQuantidade is not null)
        {
            return CNPUtils.RoundToCNP(pesosItemQuantidade.Sum(x => x.PesoItem * x.Quantidade), -2);
        }

        return 0;
    }

    /// <summary>
    /// Validates, saves, then for origins 32 through 47 inclusive recalculates the withheld ICMS of
    /// the attendance. The two validations run before any write, so a thrown exception leaves the
    /// row unchanged.
    /// </summary>
    public void AlterarInformacoesAdicionais(InformacoesAdicionaisModel item)
    {
        // Sale to a public body requires a commitment note number; otherwise the method fails with
        // HTTP code 412.
        if (item.MotivoDesoneracao is MotivoDesoneracaoEnum.VendaOrgaoPublico && string.IsNullOrEmpty(item.NotaEmpenho))
        {
            throw new BeltaroException($"Obrigatório informar o número da Nota de Empenho.", httpCode: 412);
        }

        // When freight is marked 'S' but a freight value above 0 or a transporter is given, a
        // yes/no question is built and sent inside the exception. This method always throws in
        // that case and never saves; the answer is handled outside this method.
        if (item.FretePorConta == 'S' && (item.ValorFrete > 0 || item.Transportador is not null))
        {
            var confirmacaoDePerguntaSimNao = PerguntaSimNao(
                string.Format("[Erro 2452] Campo [{0}] Inválido.", "Frete por Conta") + "Deseja Continuar ?"
                );

            throw new BeltaroException("Operação necessita de confirmação", httpStatusCode: (int)ErrosEnum.ErrO0208, confirmationDialogResult: confirmacaoDePerguntaSimNao);
        }

        // InsereFatDadoAdicional runs an UPDATE, so the row must already exist.
        // ObterDadosInformacoesAdicionais creates it on first read.
        InsereFatDadoAdicional(item);

        // The range test compares the numeric values of the two OrigemEnum members, inclusive at
        // both ends.
        if (item.CodigoOrigem >= (int)OrigemEnum.CodigoOrigem32TelaDescontoFaturamento && item.CodigoOrigem <= (int)OrigemEnum.CodigoOrigem47CancelamentoConsumidor)
        {
            var atendimentoBalcaoModulo = new AtendimentoBalcaoModulo(item.Empresa, item.Revenda, item.Contato);
            atendimentoBalcaoModulo.RecalculaICMSRetido(item.Empresa, item.Revenda, item.Contato, false, true);
        }
    }

    /// <summary>
    /// First checks the chosen exemption reason against the cross-reference CST of the attendance,
    /// with a null reason passed as 0. It then updates the main tab columns and runs the
    /// additional-data apportionment with "P" and "Q".
    /// </summary>
    public void InsereFatDadoAdicional(InformacoesAdicionaisModel item)
    {
        FuncoesGerais.VerificaMotivoDesoneracaoPorCST(new AtendimentoBalcaoModulo().BuscaCSTReferenciaCruzada(item.Empresa, item.Revenda, item.Contato), item.MotivoDesoneracao ?? 0);

        string sql = @"UPDATE FAT_DADO_ADICIONAL SET TRANSPORTADOR = :Transportador, PLACA_TRANSPORTADOR = :PlacaTransportador,
                        VAL_FRETE = :ValorFrete, FRETE_POR_CONTA = :FretePorConta, VIA_TRANSPORTE = :ViaTransporte, VAL_SEGURO = :ValorSeguro,
                        VAL_ENCARGOS_FINANCEIROS = :ValorEncargosFinanceiros, VAL_EMBALAGEM = :ValorEmbalagem, INDICADOR_PRESENCA = :IndicadorPresenca,
                        CONSUMIDOR_FINAL = :ConsumidorFinal, OBSERVACAO_PADRAO = :ObservacaoPadrao, MOTIVO_DESONERACAO = :MotivoDesoneracao ";

        // NOTA_EMPENHO is written only for the public-body reason. For any other reason the stored
        // note number is left as it was.
        if(item.MotivoDesoneracao == MotivoDesoneracaoEnum.VendaOrgaoPublico)
            sql +=", NOTA_EMPENHO = :NotaEmpenho";
        
        sql += ObterFiltroSql();

        DbContext.Execute(sql, item);

        new AtendimentoBalcaoModulo().RateioDadosAdicionais(item.Empresa, item.Revenda, item.Contato, "P", "Q");
    }

    /// <summary>
    /// Reads the transaction type, subtype and invoice series from the movement header of the
    /// attendance; null when there is none.
    /// </summary>
    internal DadosTransacaoEntradaModel VerificaTransacaoEntrada(int empresa, int revenda, long contato)
    {
        var sql = @"SELECT FTT.TIPO TipoTransacao, FTT.SUBTIPO_TRANSACAO SubTipoTransacao, FMC.SERIE_NOTA_FISCAL SerieNotaFiscal
                        from FAT_MOVIMENTO_CAPA FMC inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                        where FMC.EMPRESA = :empresa and FMC.REVENDA = :revenda and FMC.CONTATO = :contato";

        return DbContext.Obter<DadosTransacaoEntradaModel>(sql, new { empresa, revenda, contato });
    }

    /// <summary>
    /// Each Obter/Alterar tab pair below reads or updates only its own columns of the same row. The
    /// setters bind Empresa, Revenda and Contato from the model they receive.
    /// </summary>
    public InformacoesAdicionaisDaNotaModel ObterAbaInformacoesAdicionaisDaNota(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                @"
                                OBSERVACAO_CAPA_NOTA ObservacaoCapaNota from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        return DbContext.Obter<InformacoesAdicionaisDaNotaModel>(sql, item);
    }

    public void AlterarAbaInformacoesAdicionaisDaNota(InformacoesAdicionaisDaNotaModel item)
    {
        string sql = "UPDATE FAT_DADO_ADICIONAL SET OBSERVACAO_CAPA_NOTA = :ObservacaoCapaNota " + ObterFiltroSql();

        DbContext.Execute(sql, item);
    }

    /// <summary>
    /// The leading space before OBSERVACAO_ALTERADA is not needed for valid SQL, because the prefix
    /// from ObterSql ends with a comma.
    /// </summary>
    public ObservacaoAlteradaModel ObterAbaObservacaoAlterada(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                    " OBSERVACAO_ALTERADA ObservacaoAlterada from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        return DbContext.Obter<ObservacaoAlteradaModel>(sql, item);
    }

    public void AlterarAbaObservacaoAlterada(ObservacaoAlteradaModel item)
    {
        string sql = "UPDATE FAT_DADO_ADICIONAL SET OBSERVACAO_ALTERADA = :ObservacaoAlterada " + ObterFiltroSql();

        DbContext.Execute(sql, item);
    }

    public SinistroModel ObterAbaSinistro(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                @"
                                SINISTRO Sinistro, 
                                PLACA_SINISTRO PlacaSinistro from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        return DbContext.Obter<SinistroModel>(sql, item);
    }

    public void AlterarAbaSinistro(SinistroModel item)
    {
        string sql = "UPDATE FAT_DADO_ADICIONAL SET SINISTRO = :Sinistro, PLACA_SINISTRO = :PlacaSinistro " + ObterFiltroSql();

        DbContext.Execute(sql, item);
    }

    public SolicitacaoServicoModel ObterAbaSolicitacaoServico(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                    " SOLICITACAO_SERVICO SolicitacaoServico from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        return DbContext.Obter<SolicitacaoServicoModel>(sql, item);
    }

    public void AlterarAbaSolicitacaoServico(SolicitacaoServicoModel item)
    {
        string sql = "UPDATE FAT_DADO_ADICIONAL SET SOLICITACAO_SERVICO = :SolicitacaoServico " + ObterFiltroSql();

        DbContext.ExecuteCommand(sql, item);
    }

    /// <summary>
    /// Acts only when a packaging row exists for the attendance, in any origin, since that lookup
    /// has no ORIGEM filter. In that case it sets the e-commerce order's fulfillment status to
    /// "CHECKED" with the database time and sets CHECKED to 'S' on FAT_DADO_ADICIONAL. It then
    /// returns true; otherwise it changes nothing and returns false.
    /// </summary>
    public bool ConfirmarPreparoVolumes(DadosIdentificacaoAtendimentoModel item)
    {
        var dados = new DadosConfirmaPreparoVolumesModel();
        dados.Status = "CHECKED";
        // The timestamp comes from the database through DataHoraBD, not from the local clock.
        dados.DataHoraAtual = new FuncoesGerais().DataHoraBD();
        dados.Empresa = item.Empresa;
        dados.Revenda = item.Revenda;
        dados.Contato = item.Contato;
        
        string vericaPedidosEcommerce = @"SELECT ORIGEM 
                        FROM FAT_DADOS_ADIC_EMBALAGEM 
                      WHERE 
                        EMPRESA = :Empresa  
                        AND REVENDA = :Revenda
                        AND CONTATO = :Contato
                    ";

        if (!string.IsNullOrEmpty(DbContext.ObterScalar<string>(vericaPedidosEcommerce, new
        {
            empresa = dados.Empresa,
            revenda = dados.Revenda,
            contato = dados.Contato,
        }))) 
        {
            string sqlPec = @" UPDATE PEC_PEDIDO_ECOMMERCE
                      SET
                        FULFILLMENT_STATUS = :Status ,
                        FULFILLMENT_UPDATE = :DataHoraAtual
                      WHERE 
                        EMPRESA = :Empresa  
                        AND REVENDA = :Revenda
                        AND CONTATO = :Contato
                    ";

            DbContext.ExecuteCommand(sqlPec, dados);

            // This update has no ORIGEM condition, so every origin row of the key is marked.
            // ObterAbaDadosTransporteVolumes reads CHECKED = 'S' back as PreparoEmbalagem 1.
            string sql = @" UPDATE FAT_DADO_ADICIONAL
                      SET
                        CHECKED = 'S'
                      WHERE 
                        EMPRESA = :Empresa  
                        AND REVENDA = :Revenda
                        AND CONTATO = :Contato
                    ";

            DbContext.ExecuteCommand(sql, dados);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Loads the volume tab and attaches the packaging list. For origins other than 90, it fills
    /// missing weights, raises the gross weight when needed, sets the permission locks and writes
    /// the weights back. A read can therefore update the row.
    /// </summary>
    public TransporteVolumesModel ObterAbaDadosTransporteVolumes(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                @"
                                QTD_VOLUMES QuantidadeVolumes, 
                                NUMERO Numero, 
                                PESO_BRUTO PesoBruto, 
                                PESO_LIQUIDO PesoLiquido,
                                MARCA Marca,
                                ESPECIE_VOLUME EspecieVolume,
                                PESO_TOTAL_EMBALAGEM PesoTotalEmbalagem,
                                case when (CHECKED = 'S') then 1 else 0 end PreparoEmbalagem
                                from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        var dadosTransporteVolumes = DbContext.Obter<TransporteVolumesModel>(sql, item);

        // A missing row yields an empty model, so later steps always have an object to work on.
        if (dadosTransporteVolumes is null)
        {
            dadosTransporteVolumes = new TransporteVolumesModel();
        }

        dadosTransporteVolumes.CodigoEmbalagens = ObterEmbalagem(item);

        if (item.CodigoOrigem == (int)OrigemEnum.CodigoOrigem90FrenteLoja)
        {
            return dadosTransporteVolumes;
        }

        // Stored net weight wins; it is computed from the items only when null.
        dadosTransporteVolumes.PesoLiquido ??= CalculaPesoLiquido(item.Empresa, item.Revenda, item.Contato);

        // Gross weight is replaced by net weight plus stored packaging weight when net alone or
        // that sum exceeds it. For example, net 10, packaging 2 and gross 11 give 12, while gross
        // 15 stays 15.
        dadosTransporteVolumes!.PesoBruto = dadosTransporteVolumes!.PesoLiquido > dadosTransporteVolumes!.PesoBruto
            || CalculaPeso(dadosTransporteVolumes!) > dadosTransporteVolumes.PesoBruto ? CalculaPeso(dadosTransporteVolumes!)
            : dadosTransporteVolumes.PesoBruto;

        // Each weight field is locked unless the user holds the matching function code, shown by
        // UsuarioPossuiFuncao equal to "S".
        dadosTransporteVolumes.PesoLiquidoDesabilitado = UsuariosModulo.VerificaFuncao(item.Usuario, (int)MenusFuncoesEnum._710VisualizarPesoLiquido).UsuarioPossuiFuncao != "S";
        dadosTransporteVolumes.PesoBrutoDesabilitado = UsuariosModulo.VerificaFuncao(item.Usuario, (int)MenusFuncoesEnum._711VisualizarPesoBruto).UsuarioPossuiFuncao != "S";

        // With pesoLiquidoChange false, the gross weight just decided is kept. With incluiNumero
        // false, only the three weight columns are written.
        AtualizaAbaDadosTransporteVolumes(dadosTransporteVolumes, false, false);

        return dadosTransporteVolumes;
    }

    /// <summary>
    /// Recomputes the packaging totals from CodigoEmbalagens and saves the weights, plus the volume
    /// columns when incluiNumero is true. CodigoEmbalagens must not be null.
    /// </summary>
    public void AtualizaAbaDadosTransporteVolumes(TransporteVolumesModel model, bool incluiNumero = true,  bool pesoLiquidoChange = true)
    {
        int soma = model.CodigoEmbalagens.Sum(x => x.Quantidade);

        // The volume count never drops below the number of packages. Packages with quantities 3
        // and 1 give 4, so a count of 2 becomes 4 and a count of 6 stays 6.
        if (model.QuantidadeVolumes < soma)
        {
            model.QuantidadeVolumes = soma;
        }

        // Packaging weight is the sum of unit weight times quantity; for example, 0.5 × 3 plus 1.2
        // × 1 gives 2.7.
        model.PesoTotalEmbalagem = Convert.ToDouble(model.CodigoEmbalagens.Sum(x => Convert.ToDouble(x.PesoEmbalagem) * x.Quantidade));

        // With the defaults, gross weight is always reset to net plus packaging weight.
        if (pesoLiquidoChange)
        {
            model.PesoBruto = CalculaPeso(model);
        }

        string sql = "UPDATE FAT_DADO_ADICIONAL SET PESO_BRUTO = :PesoBruto, PESO_LIQUIDO = :PesoLiquido, PESO_TOTAL_EMBALAGEM = :PesoTotalEmbalagem";

        if (incluiNumero)
        {
            sql += ", QTD_VOLUMES = :QuantidadeVolumes , NUMERO = :Numero, MARCA = :Marca, ESPECIE_VOLUME = :EspecieVolume ";
        }

        sql += ObterFiltroSql();

        DbContext.ExecuteCommand(sql, model);
    }

    /// <summary>
    /// Loads the tab first, which itself writes the weights for origins other than 90. It then
    /// inserts or deletes the packaging row, mirrors that change in memory and saves again with
    /// recalculation. The returned text is the delete message unless an insert happened.
    /// </summary>
    public string IncluiOuExcluiEmbalagens(CodigoEmbalagemModel item, bool incluirEmbalagem = true)
    {
        string resultado = string.Format("{0} excluído(s) com sucesso!", "Embalagem");
        var model = ObterAbaDadosTransporteVolumes(item);
        if (incluirEmbalagem)
        {
            var sql = $"INSERT INTO FAT_DADOS_ADIC_EMBALAGEM (EMPRESA, REVENDA, CONTATO, ORIGEM, ID_EMBALAGEM, QTD_EMBALAGEM) values (:Empresa, :Revenda, :Contato, '{Origem}', :IdEmbalagem, :Quantidade)";

            DbContext.ExecuteCommand(sql, item);

            // The added item keeps the PesoEmbalagem sent by the caller; the weight from
            // PEC_EMBALAGEM is only joined in by ObterEmbalagem.
            model.CodigoEmbalagens.Add(item);
            model.QuantidadeVolumes = model.QuantidadeVolumes + item.Quantidade;
            resultado = string.Format("{0} inserido(a) com sucesso!", "Embalagem");
        }
        else
        {
            // The delete matches on ID_EMBALAGEM only, so every row of that package id for this
            // key and Origem is removed.
            string sql = $"DELETE FROM FAT_DADOS_ADIC_EMBALAGEM where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and ORIGEM = '{Origem}' and ID_EMBALAGEM = :IdEmbalagem";

            DbContext.ExecuteCommand(sql, item);

            model.CodigoEmbalagens = model.CodigoEmbalagens.Where(x => x.IdEmbalagem != item.IdEmbalagem).ToList();
            // The subtraction uses the quantity sent by the caller.
            // AtualizaAbaDadosTransporteVolumes then raises the count back to at least the
            // remaining package total.
            model.QuantidadeVolumes = model.QuantidadeVolumes - Convert.ToDecimal(item.Quantidade);
        }

        AtualizaAbaDadosTransporteVolumes(model);
        return resultado;
    }

    /// <summary>
    /// Null weights count as 0, so only packaging weight 2 with no net weight gives 2.
    /// </summary>
    public double CalculaPeso(TransporteVolumesModel dados) => dados.PesoLiquido.GetValueOrDefault() + dados.PesoTotalEmbalagem.GetValueOrDefault();

    /// <summary>
    /// Each package row repeats the key, CodigoOrigem and Usuario, so an element can be passed back
    /// to IncluiOuExcluiEmbalagens. The join to PEC_EMBALAGEM matches on empresa and package id,
    /// not revenda.
    /// </summary>
    public List<CodigoEmbalagemModel> ObterEmbalagem(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = $@"select FAT.EMPRESA Empresa, FAT.REVENDA Revenda, FAT.CONTATO Contato, {item.CodigoOrigem} CodigoOrigem,
                 {item.Usuario} Usuario, FAT.ID_EMBALAGEM IdEmbalagem, FAT.QTD_EMBALAGEM Quantidade, PEC.PESO_EMBALAGEM PesoEmbalagem
                 from FAT_DADOS_ADIC_EMBALAGEM FAT inner join PEC_EMBALAGEM PEC on (PEC.EMPRESA = FAT.EMPRESA AND PEC.ID_EMBALAGEM = FAT.ID_EMBALAGEM) where FAT.EMPRESA = :Empresa and FAT.REVENDA = :Revenda and FAT.CONTATO = :Contato and FAT.ORIGEM = '{Origem}'";

        return DbContext.ObterLista<CodigoEmbalagemModel>(sql, item);
    }

    public ComercioExteriorModel ObterAbaDadosComercioExterior(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                    @"
                                LOCAL_EMBARQUE LocalEmbarque, 
                                UF_EMBARQUE UfEmbarque 
                                from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        return DbContext.Obter<ComercioExteriorModel>(sql, item);
    }

    public void AlterarAbaDadosComercioExterior(ComercioExteriorModel item)
    {
        string sql = "UPDATE FAT_DADO_ADICIONAL SET LOCAL_EMBARQUE = :LocalEmbarque, UF_EMBARQUE = :UfEmbarque " + ObterFiltroSql();

        DbContext.Execute(sql, item);
    }

    public DocumentoArrecadacaoDAModel ObterAbaArrecadacaoDA(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                    @"
                                COD_DA CodigoDocumentoDA, 
                                NUM_DA NumeroDocumentoDA 
                                from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        return DbContext.Obter<DocumentoArrecadacaoDAModel>(sql, item);
    }

    public void AlterarAbaArrecadacaoDA(DocumentoArrecadacaoDAModel item)
    {
        string sql = "UPDATE FAT_DADO_ADICIONAL SET COD_DA = :CodigoDocumentoDA, NUM_DA = :NumeroDocumentoDA " + ObterFiltroSql();

        DbContext.Execute(sql, item);
    }

    public RetiradaEntregaModel ObterAbaRetiradaEntrega(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                    @"
                                COD_LOCAL_ENTREGA CodigoLocalEntrega, 
                                COD_LOCAL_RETIRADA CodigoLocalRetirada 
                                from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        return DbContext.Obter<RetiradaEntregaModel>(sql, item);
    }

    /// <summary>
    /// When the delivery UF is not sent, it is derived from the delivery client. A null client code
    /// leaves it null.
    /// </summary>
    public void AlterarAbaRetiradaEntrega(RetiradaEntregaModel item)
    {
        if(item.UfEntrega is null)
        {
            item.UfEntrega = BuscaEntrega(item.CodigoLocalEntrega);
        }

        string sql = "UPDATE FAT_DADO_ADICIONAL SET COD_LOCAL_ENTREGA = :CodigoLocalEntrega, COD_LOCAL_RETIRADA = :CodigoLocalRetirada, UF_ENTREGA = :UfEntrega " + ObterFiltroSql();

        DbContext.Execute(sql, item);
    }

    /// <summary>
    /// Writes the transport and volume columns in a single statement from the expedition model.
    /// </summary>
    public void AtualizaDadosFatDadoAdicionalEmExpedicao(DadosTransporteModel dados)
    {
        string sql = @"UPDATE FAT_DADO_ADICIONAL SET TRANSPORTADOR = :Transportador, PLACA_TRANSPORTADOR = :PlacaTransportador,
                        VAL_FRETE = :ValorFrete, FRETE_POR_CONTA = :FretePorConta, VIA_TRANSPORTE = :ViaTransporte,  PESO_BRUTO = :PesoBruto, PESO_LIQUIDO = :PesoLiquido,
                        QTD_VOLUMES = :QuantidadeVolumes , NUMERO = :Numero, MARCA = :Marca, ESPECIE_VOLUME = :EspecieVolume " + ObterFiltroSql();

        DbContext.Execute(sql, dados);
    }

    public VendasWebModel ObterAbaDadosVendasWeb(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                @"
                                CODIGO_INTERMEDIADOR_WEB CodigoIntermediadorWeb, 
                                CODIGO_VENDEDOR_WEB CodigoVendedorWeb 
                                from FAT_DADO_ADICIONAL " + ObterFiltroSql();

        return DbContext.Obter<VendasWebModel>(sql, item);
    }

    /// <summary>
    /// This query filters on the three key columns only; Origem is not part of its WHERE clause.
    /// </summary>
    public ProcessoReferenciadoModel ObterAbaProcessoReferenciado(DadosIdentificacaoAtendimentoModel item)
    {
        string sql = ObterSql(item) +
                                @"
                                NUM_PROC NumeroProcesso, 
                                INDICADOR_ORIGEM_PROCESSO OrigemProcesso,
                                TIPO_ATO_CONCESSORIO TipoAtoConcessorio,
                                OBS_CHMORADIA_CAMPO DescAbreviadaChequeMoradia,
                                OBS_CHMORADIA_DESC ObservacaoChequeMoradia
                                from FAT_DADO_ADICIONAL
                                where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato";

        var result = DbContext.Obter<ProcessoReferenciadoModel>(sql, item);
        // The short code shown to the user is looked up from the stored abbreviated description
        // and cut to 20 characters.
        result.CodigoChequeMoradia = new GerObservacaoPadraoModulo().ObterCampoAbreviadaPorCodigoChequeMoradia(item.Empresa, item.Revenda, result.DescAbreviadaChequeMoradia).Truncate(20);
        result.ObservacaoChequeMoradia.Truncate(60);

        // Trimming happens only for values that are not blank, so null values stay null.
        if (!String.IsNullOrWhiteSpace(result.DescAbreviadaChequeMoradia))
        {
            result.DescAbreviadaChequeMoradia = result.DescAbreviadaChequeMoradia.Trim();
        }

        if (!String.IsNullOrWhiteSpace(result.ObservacaoChequeMoradia))
        {
            result.ObservacaoChequeMoradia = result.ObservacaoChequeMoradia.Trim();
        }

        return result;
    }

    public void AlterarAbaDadosVendasWeb(VendasWebModel item)
    {
        string sql = "UPDATE FAT_DADO_ADICIONAL SET CODIGO_INTERMEDIADOR_WEB = :CodigoIntermediadorWeb, CODIGO_VENDEDOR_WEB = :CodigoVendedorWeb " + ObterFiltroSql();

        DbContext.Execute(sql, item);
    }

    /// <summary>
    /// Values are cut to 20 and 60 characters before trimming, so the stored text never exceeds
    /// those lengths.
    /// </summary>
    public void AlterarAbaDadosProcessoReferenciado(ProcessoReferenciadoModel item)
    {
        item.DescAbreviadaChequeMoradia = item.DescAbreviadaChequeMoradia.Truncate(20);
        item.ObservacaoChequeMoradia = item.ObservacaoChequeMoradia.Truncate(60);

        if (!String.IsNullOrWhiteSpace(item.ObservacaoChequeMoradia))
        {
            item.ObservacaoChequeMoradia = item.ObservacaoChequeMoradia.Trim();
        }

        if (!String.IsNullOrWhiteSpace(item.DescAbreviadaChequeMoradia))
        {
            item.DescAbreviadaChequeMoradia = item.DescAbreviadaChequeMoradia.Trim();
        }

        string sql = @"UPDATE FAT_DADO_ADICIONAL
                         SET NUM_PROC = :NumeroProcesso,
                         INDICADOR_ORIGEM_PROCESSO = :OrigemProcesso,
                         TIPO_ATO_CONCESSORIO = :TipoAtoConcessorio,
                         OBS_CHMORADIA_CAMPO = :DescAbreviadaChequeMoradia,
                         OBS_CHMORADIA_DESC = :ObservacaoChequeMoradia
                         " + ObterFiltroSql();

        DbContext.Execute(sql, item);
    }

    /// <summary>
    /// Unlike the tab methods, the origin comes from the tipoServicoOs argument instead of the
    /// Origem field.
    /// </summary>
    public int? ObterMotivoDesoneracaoSelecionado(int empresa, int revenda, long contato, string tipoServicoOs)
    {
        string sql = @" select MOTIVO_DESONERACAO
                              from FAT_DADO_ADICIONAL
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and CONTATO = :contato
                               and ORIGEM = :tipoServicoOs ";


        return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato, tipoServicoOs });
    }

    /// <summary>
    /// A null column reads as 'N' through COALESCE.
    /// </summary>
    public char ObterDescontarIcmsDesonerado(int empresa, int revenda, long contato, string tipoServicoOs) 
    {
        string sql = @" select COALESCE(DESCONTAR_ICMS_DESONERADO,'N')
                              from FAT_DADO_ADICIONAL
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and CONTATO = :contato
                               and ORIGEM = :tipoServicoOs ";

        return DbContext.ObterScalar<char>(sql, new { empresa, revenda, contato, tipoServicoOs });
    }

    /// <summary>
    /// Revenda-level flag read from GER_REVENDA, with a null value read as 'N'.
    /// </summary>
    public char ObterNaodescontarIcmsdesonerado(int empresa, int revenda) 
    {
        string sql = @" SELECT COALESCE(NAODESCONTAR_ICMSDESONERADO,'N') FROM GER_REVENDA  where EMPRESA = :empresa and REVENDA = :revenda  ";

        return DbContext.ObterScalar<char>(sql, new { empresa, revenda });
    }

    /// <summary>
    /// Collects the revenda flag and the selected exemption reason, then derives whether the
    /// exempted ICMS is discounted on the invoice.
    /// </summary>
    public AtendimentoIcmsDesoneradoResult AtendimentoDadosIcmsDesonerado(int empresa, int revenda, long contato, string tipoServicoOs)
    {
        var dados = new AtendimentoIcmsDesoneradoResult()
        {
            NaodescontarIcmsdesonerado = ObterNaodescontarIcmsdesonerado(empresa, revenda),
            MotivoDesoneracao = ObterMotivoDesoneracaoSelecionado(empresa, revenda, contato, tipoServicoOs)
        };

        dados.DescontarValorICMSDesoneradoNota = ObterDescontarValorICMSDesoneradoNota(empresa, revenda, contato, tipoServicoOs, dados.NaodescontarIcmsdesonerado);

        return dados;
    }

    /// <summary>
    /// When the revenda flag is 'N' the result is always 'S'. Otherwise the per-attendance flag
    /// decides, and it defaults to 'N'. So revenda 'S' with a stored 'S' gives 'S', and revenda 'S'
    /// with null gives 'N'.
    /// </summary>
    public char ObterDescontarValorICMSDesoneradoNota(int empresa, int revenda, long contato, string tipoServicoOs, char naodescontarIcmsdesonerado)
    {
        if (naodescontarIcmsdesonerado == 'N')
        {
            return 'S';
        }

        return ObterDescontarIcmsDesonerado(empresa, revenda, contato, tipoServicoOs);
    }


    /// <summary>
    /// Updates the reason and the discount flag. When no row was affected it inserts a new row with
    /// those values instead. The same success text is returned either way.
    /// </summary>
    public string GravaMotivoDesonerado(int empresa, int revenda, long contato, string origem, int? motivoDesoneracao, char? descontarIcmsDesonerado)
    {
        string sql = @" update FAT_DADO_ADICIONAL set MOTIVO_DESONERACAO = :motivoDesoneracao,
                                                          DESCONTAR_ICMS_DESONERADO = :descontarIcmsDesonerado
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and CONTATO = :contato
                               and ORIGEM  = :origem ";

        if (DbContext.Execute(sql, new { empresa, revenda, contato, origem, motivoDesoneracao, descontarIcmsDesonerado }) <= 0)
        {
            InserirDadosIniciaisFatDadoAdicional(empresa, revenda, contato, origem, motivoDesoneracao, descontarIcmsDesonerado);
        }

        return "Motivo gravado com sucesso!";
    }

    /// <summary>
    /// Overload with an explicit origin string that also stores the reason and the discount flag;
    /// CONSUMIDOR_FINAL is not set here.
    /// </summary>
    public void InserirDadosIniciaisFatDadoAdicional(int empresa, int revenda, long contato, string origem, int? motivoDesoneracao, char? descontarIcmsDesonerado, int indicadorPresenca = 1)
    {
        const string sql = "INSERT INTO FAT_DADO_ADICIONAL (EMPRESA, REVENDA, CONTATO, ORIGEM, INDICADOR_PRESENCA, MOTIVO_DESONERACAO, DESCONTAR_ICMS_DESONERADO) VALUES (:empresa, :revenda, :contato, :origem, :indicadorPresenca, :motivoDesoneracao, :descontarIcmsDesonerado)";

        DbContext.ExecuteCommand(sql, new {
            empresa,
            revenda,
            contato,
            origem,
            indicadorPresenca,
            motivoDesoneracao,
            descontarIcmsDesonerado
        });
    }

    /// <summary>
    /// Same update-or-insert pattern, with the inserted row getting a null exemption reason.
    /// </summary>
    public string GravaDescontarIcmsDesonerado(int empresa, int revenda, long contato, string origem, char descontarIcmsDesonerado)
    {
        string sql = @" update FAT_DADO_ADICIONAL set DESCONTAR_ICMS_DESONERADO = :descontarIcmsDesonerado
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and CONTATO = :contato
                               and ORIGEM  = :origem ";

        if (DbContext.Execute(sql, new { empresa, revenda, contato, origem, descontarIcmsDesonerado }) <= 0)
        {
            InserirDadosIniciaisFatDadoAdicional(empresa, revenda, contato, origem, null, descontarIcmsDesonerado);
        }

        return "Motivo gravado com sucesso!";
    }

    /// <summary>
    /// Returns null when no client is given. Otherwise ENDERECO_MALA picks the state: 1 uses
    /// UF_ENTREGA, 2 uses UF_COBRANCA, and any other value gives an empty string.
    /// </summary>
    public string BuscaEntrega(int? cliente)
    {
        if (!cliente.HasValue)
            return null;

        string sql = @"select ENDERECO_MALA EnderecoMala, UF_ENTREGA UfEntrega, UF_COBRANCA UfCobranca from FAT_CLIENTE where CLIENTE = :cliente";

        var entrega = DbContext.Obter<BuscaEntregaModel>(sql, new { cliente = cliente});
            
        string uf = string.Empty;

        switch (entrega.EnderecoMala)
        {
            case 1:
                uf = entrega.UfEntrega;
                break;

            case 2:
                uf = entrega.UfCobranca;
                break;
        }

        return uf;
    }
    
}
