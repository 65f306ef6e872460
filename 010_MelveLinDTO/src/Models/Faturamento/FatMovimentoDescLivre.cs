using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Base mínima para operação de CRUD de uma Fat_Movimento_Desc_Livre
    /// </summary>
    public class FatMovimentoDescLivreBaseModel
    {
        /// <summary>
        /// Código da Empresa.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda.
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Número da Nota Fiscal.
        /// </summary>
        [Required]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Séria.
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Código do Tipo de Transação.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Código do FATURAMENTO_MOVIMENTO_CAPA
        /// </summary>
        [Required]
        public int Contador { get; set; }

        /// <summary>
        /// Ordem da Nota Fiscal.
        /// </summary>
        [Required]
        public int Ordem { get; set; }
    }

    /// <summary>
    /// Modelo que possui todas as informações de uma Fat_Movimento_Desc_Livre.
    /// </summary>
    public class FatMovimentoDescLivreModel : FatMovimentoDescLivreBaseModel
    {
        /// <summary>
        ///  Código do Item.
        /// </summary>
        [MaxLength(20)]
        public string? CodigoItem { get; set; }

        /// <summary>
        /// Descrição do Serviço.
        /// </summary>
        [Required]
        [MaxLength(300)]
        public string Descricao { get; set; }

        /// <summary>
        /// Quantidade de Itens na Nota.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }

        /// <summary>
        /// Valor total do Item na Nota.
        /// </summary>
        [Required]
        public decimal ValTotalNotaItem { get; set; }

        /// <summary>
        /// Código da Tributação.
        /// </summary>
        [Required]
        public int CodigoTributacao { get; set; }

        /// <summary>
        /// Calculado
        /// </summary>
        public char? Calculado { get; set; }

        /// <summary>
        /// Tipo
        /// </summary>
        public char? Tipo { get; set; }

        /// <summary>
        /// Incide IRRF
        /// </summary>
        public char? IncideIrrf { get; set; }

        /// <summary>
        /// Código da Operação Fiscal
        /// </summary>
        public int? CodfiscalOperacao { get; set; }

        /// <summary>
        /// Percentual de Dessconto
        /// </summary>
        public double? PerDesconto { get; set; }

        /// <summary>
        /// Valor do Desconto
        /// </summary>
        public decimal? ValDesconto { get; set; }

        /// <summary>
        /// Valor do Desconto do IRRF
        /// </summary>
        public decimal? ValDescontoIrrf { get; set; }

        /// <summary>
        /// Valor da Embalagem
        /// </summary>
        public decimal? ValEmbalagem { get; set; }

        /// <summary>
        /// Valor do Frete
        /// </summary>
        public decimal? ValFrete { get; set; }

        /// <summary>
        /// Valor Isento
        /// </summary>
        public decimal? ValIsento { get; set; }

        /// <summary>
        /// Valor Outros
        /// </summary>
        public decimal? ValOutros { get; set; }

        /// <summary>
        /// Valor INSS Retido
        /// </summary>
        public decimal? ValInssRetido { get; set; }

        /// <summary>
        /// Valor do Frete PF
        /// </summary>
        public decimal? ValFretePf { get; set; }

        /// <summary>
        /// Valor do Seguro
        /// </summary>
        public decimal? ValSeguro { get; set; }

        /// <summary>
        /// Valor do IPI
        /// </summary>
        public decimal? ValIpi { get; set; }

        /// <summary>
        /// Percentual da Aliquota do ICMS
        /// </summary>
        public double? AliquotaIcms { get; set; }

        /// <summary>
        /// Base do ICMS
        /// </summary>
        public decimal? BaseIcms { get; set; }

        /// <summary>
        /// Valor do ICMS
        /// </summary>
        public decimal? ValIcms { get; set; }

        /// <summary>
        /// Valor da Base do ICMS Retido
        /// </summary>
        public decimal? ValBaseIcmRetido { get; set; }

        /// <summary>
        /// Valor do ICMS Retido
        /// </summary>
        public decimal? ValIcmsRetido { get; set; }

        /// <summary>
        /// Base do PIS.
        /// </summary>
        public decimal? BasePis { get; set; }

        /// <summary>
        /// Valod do PIS
        /// </summary>
        public decimal? ValPis { get; set; }

        /// <summary>
        /// Percentual da Aliquota do ISSQN
        /// </summary>
        public double? AliquotaIssqn { get; set; }

        /// <summary>
        /// Base do ISSQN
        /// </summary>
        public decimal? BaseIssqn { get; set; }

        /// <summary>
        /// Valo do ISSQN
        /// </summary>
        public decimal? ValIssqn { get; set; }

        /// <summary>
        /// Base do COFINS
        /// </summary>
        public decimal? BaseCofins { get; set; }

        /// <summary>
        /// Valor do COFINS
        /// </summary>
        public decimal? ValCofins { get; set; }

        /// <summary>
        /// Valor do CSLL
        /// </summary>
        public decimal? ValCsll { get; set; }

        /// <summary>
        ///  Valor do PIS Subtributaria
        /// </summary>
        public decimal? ValPisSubtributaria { get; set; }

        /// <summary>
        /// Valor do Cofins Subtributaria
        /// </summary>
        public decimal? ValCofinsSubtributaria { get; set; }

        /// <summary>
        /// Valor da Base do PCC
        /// </summary>
        public decimal? ValBasePcc { get; set; }

        /// <summary>
        /// Valor do ISS Retido
        /// </summary>
        public decimal? ValIssRetido { get; set; }

        /// <summary>
        /// Tipo do Item
        /// </summary>
        public char? TipoItem { get; set; }

        /// <summary>
        /// Categoria
        /// </summary>
        public int? Categoria { get; set; }

        /// <summary>
        /// Código Municipal de Serviço
        /// </summary>
        [MaxLength(15)]
        public string? CodMunicipalServico { get; set; }

        /// <summary>
        /// Valor do Encargo Financeiro
        /// </summary>
        public decimal? ValEncargosFinanceiros { get; set; }

        /// <summary>
        /// Base do ICMS Aux
        /// </summary>
        public decimal? BaseIcmsAuxOutros { get; set; }

        /// <summary>
        /// Valor do ICMS Outros
        /// </summary>
        public decimal? ValorIcmsAuxOutros { get; set; }

        /// <summary>
        /// Percentual da Aliquota do ICMS Aux Outros
        /// </summary>
        public double? AliqIcmsAuxOutros { get; set; }

        /// <summary>
        /// Diferença do ICMS Reduzido
        /// </summary>
        public decimal? DiferencaIcmsReduzido { get; set; }

        /// <summary>
        /// Número NFE Secalc
        /// </summary>
        public long? NroOsNfesv { get; set; }

        /// <summary>
        /// Seção do Item
        /// </summary>
        public int? SecaoOficina { get; set; }

        /// <summary>
        /// Posição Fiscal - Sistema EFD-Contribuições
        /// </summary>
        public long? PosicaoFiscal { get; set; }

        /// <summary>
        /// Base do ICMS - FSEE
        /// </summary>
        public decimal? BaseIcmsFsee { get; set; }

        /// <summary>
        /// Valor da Isenção FSEE
        /// </summary>
        public decimal? ValIsentoFsee { get; set; }

        /// <summary>
        /// Valor dos Outros FSEE
        /// </summary>
        public decimal? ValOutrosFsee { get; set; }

        /// <summary>
        /// Diferença do ICMS Reduzido - FSEE
        /// </summary>
        public decimal? DiferIcmsReduzFsee { get; set; }

        /// <summary>
        /// Valor do ICMS Frete Seguro
        /// </summary>
        public decimal? ValIcmsFreteSeguro { get; set; }

        /// <summary>
        /// Base Operação Propria
        /// </summary>
        public decimal? BcOperPropria { get; set; }

        /// <summary>
        /// Valor ICMS Própria
        /// </summary>
        public decimal? ValIcmsOperPropria { get; set; }

        /// <summary>
        /// Codigo Municipal de Servico
        /// </summary>
        [MaxLength(15)]
        public string? PrefCodMunicipal { get; set; }

        /// <summary>
        /// Calcular Pis Cofins Csll
        /// </summary>
        public char? CalcularPisstCofinsstCsll { get; set; }

        /// <summary>
        /// Percentual da Base do INSS
        /// </summary>
        public double? PctBaseInss { get; set; }

        /// <summary>
        /// Base do INSS
        /// </summary>
        public decimal? BaseInss { get; set; }

        /// <summary>
        /// Unidade de Medida
        /// </summary>
        [MaxLength(2)]
        public string? UnidadeMedida { get; set; }

        /// <summary>
        /// Descrição Municipal de Servico
        /// </summary>
        [MaxLength(150)]
        public string? DesPrefCodMunicipal { get; set; }

        /// <summary>
        /// Código CNAE
        /// </summary>
        [MaxLength(15)]
        public string? CodigoCnae { get; set; }

        /// <summary>
        /// Descrição do Código CNAE
        /// </summary>
        [MaxLength(150)]
        public string? DesCodigoCnae { get; set; }

        /// <summary>
        /// Valor Retido da Base do ISSQN
        /// </summary>
        public decimal? ValBaseIssqnRetido { get; set; }

        /// <summary>
        /// Código do Produto ANP
        /// </summary>
        public int? CodProdutoAnp { get; set; }

        /// <summary>
        /// Numero DI
        /// </summary>
        [MaxLength(10)]
        public string? NfeNumeroDi { get; set; }

        /// <summary>
        /// Data DI
        /// </summary>
        public DateTime? NfeDataDi { get; set; }

        /// <summary>
        /// Local do Desembaraco
        /// </summary>
        [MaxLength(60)]
        public string? NfeLocalDesembaraco { get; set; }

        /// <summary>
        /// UF do Desembaraco
        /// </summary>
        [MaxLength(2)]
        public string? NfeUfDesembaraco { get; set; }

        /// <summary>
        /// Data do Desembaraco
        /// </summary>
        public DateTime? NfeDataDesembaraco { get; set; }

        /// <summary>
        /// Código do Exportador - NFE
        /// </summary>
        [MaxLength(60)]
        public string? NfeCodExportador { get; set; }

        /// <summary>
        /// Número da Adição
        /// </summary>
        public int? NfeNumeroAdicao { get; set; }

        /// <summary>
        /// Sequencia da Adição - NFE
        /// </summary>
        public int? NfeSeqAdicao { get; set; }

        /// <summary>
        /// Código do Fabricante - NFE
        /// </summary>
        [MaxLength(60)]
        public string? NfeCoditemFabricante { get; set; }

        /// <summary>
        /// Valo do Desconto da Adição - NFE
        /// </summary>
        public decimal? NfeValDescAdicao { get; set; }

        /// <summary>
        /// Aliquota da Diferença do ICMS
        /// </summary>
        public double? AliquotaDiferencaIcms { get; set; }

        /// <summary>
        /// Origem do Item
        /// </summary>
        public char? OrigemItem { get; set; }

        /// <summary>
        /// Valor da Dedução
        /// </summary>
        public decimal? ValDeducao { get; set; }

        /// <summary>
        /// Valor da Base do IPI
        /// </summary>
        public decimal? ValBaseIpi { get; set; }

        /// <summary>
        /// Aliquota do IPI
        /// </summary>
        public double? AliquotaIpi { get; set; }

        /// <summary>
        /// Ordem de Compra do Cliente
        /// </summary>
        [MaxLength(40)]
        public string? OrdemCompraCliente { get; set; }

        /// <summary>
        /// Código do Item no Pedido de Compra
        /// </summary>
        public int? CodItemPedidoCompra { get; set; }

        /// <summary>
        /// Valor do ICMS Ret. a Ser Ressarcido
        /// </summary>
        public decimal? ValorIcmsretAressarcir { get; set; }

        /// <summary>
        /// Valor do ICMS Ret. a Ser Recolhido
        /// </summary>
        public decimal? ValorIcmsretArecolher { get; set; }

        /// <summary>
        /// Base do ICMS Ret. a Ser Ressarcido
        /// </summary>
        public decimal? BaseIcmsretAressarcir { get; set; }

        /// <summary>
        /// Base do ICMS Ret. a Ser Recolhido
        /// </summary>
        public decimal? BaseIcmsretArecolher { get; set; }

        /// <summary>
        /// Valor do Partilha do ICMS UF Remetente
        /// </summary>
        public decimal? ValIcmsPartilUfRem { get; set; }

        /// <summary>
        /// Valor do Partilha do ICMS UF Destinatari
        /// </summary>
        public decimal? ValIcmsPartilUfDest { get; set; }

        /// <summary>
        /// Valor do ICMS da Combate a Pobreza
        /// </summary>
        public decimal? ValIcmsCombPobreza { get; set; }

        /// <summary>
        /// Aliquota do ICMS UF Destinatari
        /// </summary>
        public double? AliqIcmsUfDestino { get; set; }

        /// <summary>
        /// Aliquota do ICMS UF Envolvida na Operacão
        /// </summary>
        public double? AliqIcmsUfEnvolvi { get; set; }

        /// <summary>
        /// Aliquota do ICMS da Combate a Pobreza
        /// </summary>
        public double? AliqIcmsCombPobre { get; set; }

        /// <summary>
        /// Base da PCC do ICMS UF Destino
        /// </summary>
        public decimal? ValBcicmsUfDest { get; set; }

        /// <summary>
        /// Valor INSS Retido da Empresa
        /// </summary>
        public decimal? ValInssRetidoEmpresa { get; set; }

        /// <summary>
        /// Número da NFDesp
        /// </summary>
        public long? NroOsNfdesp { get; set; }

        /// <summary>
        /// Ordem do Lançamento Nota NF Desp.
        /// </summary>
        public long? OrdemLctoOsNfdesp { get; set; }

        /// <summary>
        /// Tipo da Operação - NFE
        /// </summary>
        public char? TipoOperacao { get; set; }

        /// <summary>
        /// Código do Município de Origem
        /// </summary>
        public long? CodMunOrig { get; set; }

        /// <summary>
        /// Código do Município de Destino
        /// </summary>
        public int? CodMunDest { get; set; }

        /// <summary>
        /// Base de Cálculo do FCP
        /// </summary>
        public decimal? ValBcFcp { get; set; }

        /// <summary>
        /// Tipo de Serviço para Reinf
        /// </summary>
        public int? TipoServicoReinf { get; set; }

        /// <summary>
        /// Serviço para Reinf - Retenção Contribuição Social - Item 17.25
        /// </summary>
        public int? Serv152025Reinf { get; set; }

        /// <summary>
        /// Percentual do PIS
        /// </summary>
        public double? PctPis { get; set; }

        /// <summary>
        /// Percentual do COFINS
        /// </summary>
        public double? PctCofins { get; set; }

        /// <summary>
        /// Tem ICMS Retido à Recolher
        /// </summary>
        public char? TemIcmsretArecolher { get; set; }

        /// <summary>
        /// Valor do FCP ST
        /// </summary>
        public decimal? ValBcfcpSt { get; set; }

        /// <summary>
        /// Aliquota do FCP ST
        /// </summary>
        public double? AliqFcpSt { get; set; }

        /// <summary>
        /// Valor do FCP ST
        /// </summary>
        public decimal? ValFcpSt { get; set; }

        /// <summary>
        /// Código EAN GTIN
        /// </summary>
        [MaxLength(15)]
        public string? CodEanGtin { get; set; }

        /// <summary>
        /// Código EAN GTIN - UT Tributável
        /// </summary>
        [MaxLength(15)]
        public string? CodEanTribGtin { get; set; }

        /// <summary>
        /// Valor do ICMS Diferido
        /// </summary>
        public decimal? ValIcmsDiferido { get; set; }

        /// <summary>
        /// Código do Benefício Fiscal
        /// </summary>
        [MaxLength(12)]
        public string? CodBenefFiscal { get; set; }

        /// <summary>
        /// ICMS Como Desconto
        /// </summary>
        public decimal? ValIcmsComoDesconto { get; set; }

        /// <summary>
        /// Ordem de Serviço de Garantia
        /// </summary>
        public int? NroOsGarantia { get; set; }

        /// <summary>
        /// Chassi da OS de Garantia
        /// </summary>
        [MaxLength(17)]
        public string? ChassiOsGarantia { get; set; }

        /// <summary>
        /// Custo de Estoque Atual - Estoque Local
        /// </summary>
        public decimal? CustoEstoqueAtualEL { get; set; }

        /// <summary>
        /// Estoque Atual - Estoque Local
        /// </summary>
        public decimal? EstoqueAtualEL { get; set; }

        /// <summary>
        /// Valor do Custo Medio - Estoque Local
        /// </summary>
        public decimal? ValorCustoMedioEL { get; set; }

        /// <summary>
        /// INSS Base
        /// </summary>
        public decimal? InssBase { get; set; }

        /// <summary>
        /// INSS Aliquota
        /// </summary>
        public decimal? InssAliq { get; set; }

        /// <summary>
        /// INSS Valor
        /// </summary>
        public decimal? InssValor { get; set; }

        /// <summary>
        /// RAT Base
        /// </summary>
        public decimal? RatBase { get; set; }

        /// <summary>
        /// RAT Aliquota
        /// </summary>
        public decimal? RatAliq { get; set; }

        /// <summary>
        /// RAT Valor
        /// </summary>
        public decimal? RatValor { get; set; }

        /// <summary>
        /// Senar Base
        /// </summary>
        public decimal? SenarBase { get; set; }

        /// <summary>
        /// Senar Aliquota
        /// </summary>
        public decimal? SenarAliq { get; set; }

        /// <summary>
        /// Senar Valor
        /// </summary>
        public decimal? SenarValor { get; set; }

        /// <summary>
        /// Número do Chassi da NF Entrada e Saída Veículos
        /// </summary>
        public string? ChassiOsNfEntSaiVei { get; set; }

        /// <summary>
        /// Chassi da NFE Secalc
        /// </summary>
        [MaxLength(17)]
        public string? ChassiOsNfesv { get; set; }

        /// <summary>
        /// Base de Desconto do IRRF
        /// </summary>
        public decimal? BaseDescontoIrrf { get; set; }

        /// <summary>
        /// Percentual do IRRF
        /// </summary>
        public double? PctIrrf { get; set; }
    }

    /// <summary>
    /// Modelo utilizado tanto para chamada dos métodos de UPDATE quando na criação dos métodos a serem utilizados no sistema
    /// </summary>
    public class FatMovimentoDescLivreUpdateModel : FatMovimentoDescLivreModel
    {
        /// <summary>
        /// Almazena a empresa original.
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Almazena a revenda original.
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Almazena o numero da nota fiscal original.
        /// </summary>
        public long OriginalNumeroNotaFiscal { get; set; }

        /// <summary>
        /// Almazena a serie da nota fiscal original.
        /// </summary>
        public string OriginalSerieNotaFiscal { get; set; }

        /// <summary>
        /// Almazena o tipo da transacao original.
        /// </summary>
        public string OriginalTipoTransacao { get; set; }

        /// <summary>
        /// Almazena o contador da nota fiscal original.
        /// </summary>
        public int OriginalContador { get; set; }

        /// <summary>
        /// Almazena a ordem original.
        /// </summary>
        public int OriginalOrdem { get; set; }

        /// <summary>
        /// Builds an update record from two sources. registroOriginal supplies only the key fields
        /// as they were before the change; these locate the row to update. registroBase supplies
        /// the new keys and every data column. The key can therefore change, for example moving an
        /// item from Ordem 3 to Ordem 5, with OriginalOrdem = 3 and Ordem = 5. If either argument
        /// is null, the first access to it throws NullReferenceException. This is the only
        /// constructor, so every instance must be built from both records. Only the fields assigned
        /// below are copied. Any model field missing from this list keeps its default value in the
        /// new object: null for the nullable ones. A column added to FatMovimentoDescLivreModel
        /// must also be added here for an update to carry it.
        /// </summary>
        public FatMovimentoDescLivreUpdateModel(FatMovimentoDescLivreModel registroBase, FatMovimentoDescLivreBaseModel registroOriginal)
        {
            // Each key is read as a pair. The Original value comes from the identifying record,
            // and the plain value comes from the new data. Swapping the two sources would point
            // the update at the wrong row.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            // Same pairing for Revenda. A change of dealer moves the record rather than creating a
            // new one.
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;

            // The invoice number pair. With the long type, the old and new numbers may differ, and
            // both are kept so the row can be found by the old one.
            this.OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
            this.NumeroNotaFiscal = registroBase.NumeroNotaFiscal;

            // String keys are copied by reference. A null series in either source stays null here,
            // with no validation at this point.
            this.OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
            this.SerieNotaFiscal = registroBase.SerieNotaFiscal;

            // The transaction type pair, taken the same way as the other keys.
            this.OriginalTipoTransacao = registroOriginal.TipoTransacao;
            this.TipoTransacao = registroBase.TipoTransacao;

            // Contador ties the item to its header record. Keeping the old value lets the item
            // move to another header.
            this.OriginalContador = registroOriginal.Contador;
            this.Contador = registroBase.Contador;

            // Ordem is the item's position within the invoice. It is the last key field;
            // everything after it is data taken only from registroBase.
            this.OriginalOrdem = registroOriginal.Ordem;
            this.Ordem = registroBase.Ordem;

            // From here on, every field comes only from registroBase. The identifying record
            // carries no data columns, since it is just the key base type.
            this.CodigoItem = registroBase.CodigoItem;
            this.Descricao = registroBase.Descricao;
            // Quantidade is a double, while ValTotalNotaItem is a decimal. They are copied as they
            // are, with no conversion between the two.
            this.Quantidade = registroBase.Quantidade;
            this.ValTotalNotaItem = registroBase.ValTotalNotaItem;
            this.CodigoTributacao = registroBase.CodigoTributacao;
            // Flag chars and nullable values are copied unchanged, so null in the source stays
            // null and is not replaced with a default.
            this.Calculado = registroBase.Calculado;
            this.Tipo = registroBase.Tipo;
            this.IncideIrrf = registroBase.IncideIrrf;
            this.CodfiscalOperacao = registroBase.CodfiscalOperacao;
            this.PerDesconto = registroBase.PerDesconto;
            this.ValDesconto = registroBase.ValDesconto;
            this.ValDescontoIrrf = registroBase.ValDescontoIrrf;
            this.ValEmbalagem = registroBase.ValEmbalagem;
            this.ValFrete = registroBase.ValFrete;
            this.ValIsento = registroBase.ValIsento;
            this.ValOutros = registroBase.ValOutros;
            this.ValInssRetido = registroBase.ValInssRetido;
            this.ValFretePf = registroBase.ValFretePf;
            this.ValSeguro = registroBase.ValSeguro;
            this.ValIpi = registroBase.ValIpi;
            // Rates (Aliquota and Pct) are doubles, while bases and amounts are decimals. Keep
            // this split when adding tax fields, so that each assignment still compiles without a
            // cast.
            this.AliquotaIcms = registroBase.AliquotaIcms;
            this.BaseIcms = registroBase.BaseIcms;
            this.ValIcms = registroBase.ValIcms;
            this.ValBaseIcmRetido = registroBase.ValBaseIcmRetido;
            this.ValIcmsRetido = registroBase.ValIcmsRetido;
            this.BasePis = registroBase.BasePis;
            this.ValPis = registroBase.ValPis;
            this.AliquotaIssqn = registroBase.AliquotaIssqn;
            this.BaseIssqn = registroBase.BaseIssqn;
            this.ValIssqn = registroBase.ValIssqn;
            this.BaseCofins = registroBase.BaseCofins;
            this.ValCofins = registroBase.ValCofins;
            this.ValCsll = registroBase.ValCsll;
            this.ValPisSubtributaria = registroBase.ValPisSubtributaria;
            this.ValCofinsSubtributaria = registroBase.ValCofinsSubtributaria;
            this.ValBasePcc = registroBase.ValBasePcc;
            this.ValIssRetido = registroBase.ValIssRetido;
            this.TipoItem = registroBase.TipoItem;
            this.Categoria = registroBase.Categoria;
            // CodMunicipalServico and PrefCodMunicipal are separate columns, and both are copied.
            this.CodMunicipalServico = registroBase.CodMunicipalServico;
            this.ValEncargosFinanceiros = registroBase.ValEncargosFinanceiros;
            this.BaseIcmsAuxOutros = registroBase.BaseIcmsAuxOutros;
            this.ValorIcmsAuxOutros = registroBase.ValorIcmsAuxOutros;
            this.AliqIcmsAuxOutros = registroBase.AliqIcmsAuxOutros;
            this.DiferencaIcmsReduzido = registroBase.DiferencaIcmsReduzido;
            this.NroOsNfesv = registroBase.NroOsNfesv;
            this.SecaoOficina = registroBase.SecaoOficina;
            this.PosicaoFiscal = registroBase.PosicaoFiscal;
            this.BaseIcmsFsee = registroBase.BaseIcmsFsee;
            this.ValIsentoFsee = registroBase.ValIsentoFsee;
            this.ValOutrosFsee = registroBase.ValOutrosFsee;
            this.DiferIcmsReduzFsee = registroBase.DiferIcmsReduzFsee;
            this.ValIcmsFreteSeguro = registroBase.ValIcmsFreteSeguro;
            this.BcOperPropria = registroBase.BcOperPropria;
            this.ValIcmsOperPropria = registroBase.ValIcmsOperPropria;
            this.PrefCodMunicipal = registroBase.PrefCodMunicipal;
            this.CalcularPisstCofinsstCsll = registroBase.CalcularPisstCofinsstCsll;
            this.PctBaseInss = registroBase.PctBaseInss;
            this.BaseInss = registroBase.BaseInss;
            this.UnidadeMedida = registroBase.UnidadeMedida;
            this.DesPrefCodMunicipal = registroBase.DesPrefCodMunicipal;
            this.CodigoCnae = registroBase.CodigoCnae;
            this.DesCodigoCnae = registroBase.DesCodigoCnae;
            this.ValBaseIssqnRetido = registroBase.ValBaseIssqnRetido;
            this.CodProdutoAnp = registroBase.CodProdutoAnp;
            // The import declaration fields (DI, customs clearance, addition) are copied as a
            // group.
            this.NfeNumeroDi = registroBase.NfeNumeroDi;
            this.NfeDataDi = registroBase.NfeDataDi;
            this.NfeLocalDesembaraco = registroBase.NfeLocalDesembaraco;
            this.NfeUfDesembaraco = registroBase.NfeUfDesembaraco;
            this.NfeDataDesembaraco = registroBase.NfeDataDesembaraco;
            this.NfeCodExportador = registroBase.NfeCodExportador;
            this.NfeNumeroAdicao = registroBase.NfeNumeroAdicao;
            this.NfeSeqAdicao = registroBase.NfeSeqAdicao;
            this.NfeCoditemFabricante = registroBase.NfeCoditemFabricante;
            this.NfeValDescAdicao = registroBase.NfeValDescAdicao;
            this.AliquotaDiferencaIcms = registroBase.AliquotaDiferencaIcms;
            this.OrigemItem = registroBase.OrigemItem;
            this.ValDeducao = registroBase.ValDeducao;
            this.ValBaseIpi = registroBase.ValBaseIpi;
            this.AliquotaIpi = registroBase.AliquotaIpi;
            this.OrdemCompraCliente = registroBase.OrdemCompraCliente;
            this.CodItemPedidoCompra = registroBase.CodItemPedidoCompra;
            // ICMS withheld to refund or to collect: both bases and both values are copied.
            this.ValorIcmsretAressarcir = registroBase.ValorIcmsretAressarcir;
            this.ValorIcmsretArecolher = registroBase.ValorIcmsretArecolher;
            this.BaseIcmsretAressarcir = registroBase.BaseIcmsretAressarcir;
            this.BaseIcmsretArecolher = registroBase.BaseIcmsretArecolher;
            this.ValIcmsPartilUfRem = registroBase.ValIcmsPartilUfRem;
            this.ValIcmsPartilUfDest = registroBase.ValIcmsPartilUfDest;
            this.ValIcmsCombPobreza = registroBase.ValIcmsCombPobreza;
            this.AliqIcmsUfDestino = registroBase.AliqIcmsUfDestino;
            this.AliqIcmsUfEnvolvi = registroBase.AliqIcmsUfEnvolvi;
            this.AliqIcmsCombPobre = registroBase.AliqIcmsCombPobre;
            this.ValBcicmsUfDest = registroBase.ValBcicmsUfDest;
            this.ValInssRetidoEmpresa = registroBase.ValInssRetidoEmpresa;
            this.NroOsNfdesp = registroBase.NroOsNfdesp;
            this.OrdemLctoOsNfdesp = registroBase.OrdemLctoOsNfdesp;
            this.TipoOperacao = registroBase.TipoOperacao;
            this.CodMunOrig = registroBase.CodMunOrig;
            this.CodMunDest = registroBase.CodMunDest;
            this.ValBcFcp = registroBase.ValBcFcp;
            // Reinf service fields. Serv152025Reinf is copied under its own name.
            this.TipoServicoReinf = registroBase.TipoServicoReinf;
            this.Serv152025Reinf = registroBase.Serv152025Reinf;
            this.PctPis = registroBase.PctPis;
            this.PctCofins = registroBase.PctCofins;
            this.TemIcmsretArecolher = registroBase.TemIcmsretArecolher;
            this.ValBcfcpSt = registroBase.ValBcfcpSt;
            this.AliqFcpSt = registroBase.AliqFcpSt;
            this.ValFcpSt = registroBase.ValFcpSt;
            this.CodEanGtin = registroBase.CodEanGtin;
            this.CodEanTribGtin = registroBase.CodEanTribGtin;
            this.ValIcmsDiferido = registroBase.ValIcmsDiferido;
            this.CodBenefFiscal = registroBase.CodBenefFiscal;
            this.ValIcmsComoDesconto = registroBase.ValIcmsComoDesconto;
            this.NroOsGarantia = registroBase.NroOsGarantia;
            // The fields declared after ChassiOsGarantia are also copied: the local stock and
            // cost fields, INSS, RAT, Senar, ChassiOsNfEntSaiVei, ChassiOsNfesv, BaseDescontoIrrf
            // and PctIrrf.
            this.ChassiOsGarantia = registroBase.ChassiOsGarantia;
            this.CustoEstoqueAtualEL = registroBase.CustoEstoqueAtualEL;
            this.EstoqueAtualEL = registroBase.EstoqueAtualEL;
            this.ValorCustoMedioEL = registroBase.ValorCustoMedioEL;
            this.InssBase = registroBase.InssBase;
            this.InssAliq = registroBase.InssAliq;
            this.InssValor = registroBase.InssValor;
            this.RatBase = registroBase.RatBase;
            this.RatAliq = registroBase.RatAliq;
            this.RatValor = registroBase.RatValor;
            this.SenarBase = registroBase.SenarBase;
            this.SenarAliq = registroBase.SenarAliq;
            this.SenarValor = registroBase.SenarValor;
            this.ChassiOsNfEntSaiVei = registroBase.ChassiOsNfEntSaiVei;
            this.ChassiOsNfesv = registroBase.ChassiOsNfesv;
            this.BaseDescontoIrrf = registroBase.BaseDescontoIrrf;
            this.PctIrrf = registroBase.PctIrrf;
        }
    }

    /// <summary>
    /// Estrutura de atualização para:
    /// Fat_Movimento_Desc_Livre
    /// </summary>
    public class FatMovimentoDescLivreEstruturaUpdateModel
    {
        /// <summary>
        /// New content of the item, including its possibly changed key. This is passed as
        /// registroBase to the update model's constructor.
        /// </summary>
        public FatMovimentoDescLivreModel NovosDadosRegistro { get; set; }
        /// <summary>
        /// The key of the record as it exists now, used to find the row. This is passed as
        /// registroOriginal. If it is left null, building the update model throws.
        /// </summary>
        public FatMovimentoDescLivreBaseModel IdentificadorRegistro { get; set; }
    }


    /// <summary>
    /// Requisição para atualizar valores de Pis e Cofins
    /// </summary>
    public class AtualizaImpostoDescLivreModel
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Tipo da Transação não pode conter NFCE ou NFCEEntrada
        /// </summary>
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Número da NF
        /// </summary>
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Código da Série da Nota Fiscal
        /// </summary>
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Código do Contador
        /// </summary>
        public int Contador { get; set; }

        /// <summary>
        /// Código da Ordem
        /// </summary>
        public int Ordem { get; set; }

        /// <summary>
        /// Base do PIS no Desconto Livre
        /// </summary>
        public double BasePis { get; set; }

        /// <summary>
        /// Base do Cofins no Deconto Livre
        /// </summary>
        public double BaseCofins { get; set; }

        /// <summary>
        /// Valor do PIS no Desconto Livre
        /// </summary>
        public double ValPis { get; set; }

        /// <summary>
        /// Valor do Cofins no Desconto Livre
        /// </summary>
        public double ValCofins { get; set; }

        /// <summary>
        /// Percentual do PIS no Desconto Livre
        /// </summary>
        public double PctPis { get; set; }

        /// <summary>
        /// Percentual do Cofins no Desconto Livre
        /// </summary>
        public double PctCofins { get; set; }

    }
}
