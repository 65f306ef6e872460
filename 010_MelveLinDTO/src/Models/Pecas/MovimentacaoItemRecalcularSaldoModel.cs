using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Parts movement line used to recalculate stock balance. The key fields Empresa, Revenda,
    /// TipoTransacao, NumeroNotaFiscal, SerieNotaFiscal and Contador are all required and range or
    /// length checked. Ordem and OrdemTransacao are also required. Quantidade is a double, while
    /// all money values are nullable decimals. Any product of quantity and value therefore needs an
    /// explicit cast, and null amounts have to be treated before arithmetic, because decimal? plus
    /// null yields null. For example, 10 + null gives null rather than 10. The single-character
    /// flags (char?) hold codes such as S/N without attribute validation, so any char passes model
    /// validation. Tipo and SubtipoTransacao are non-nullable chars. [Required] cannot reject them
    /// when absent, because their default '\0' is a value. PctPis and PctCofins are doubles while
    /// the bases are decimals, so computing a tax from them also needs a cast.
    /// </summary>
    public class MovimentacaoItemRecalcularSaldoModel
    {
        /// <summary>
        /// Quantidade facturadas
        /// </summary>
        [Required]
        public double Quantidade { get; set; }

        /// <summary>
        /// VALOR CUSTO MEDIO DA PEÇA
        /// </summary>
        public decimal? ValCustoMedio { get; set; }

        /// <summary>
        /// VALOR PIS
        /// </summary>
        public decimal? ValPis { get; set; }

        /// <summary>
        /// VALOR COFINS
        /// </summary>
        public decimal? ValCofins { get; set; }

        /// <summary>
        /// VALOR DA BASE PIS
        /// </summary>
        public decimal? BasePis { get; set; }

        /// <summary>
        /// VALOR DA BASE COFINS
        /// </summary>
        public decimal? BaseCofins { get; set; }

        /// <summary>
        /// PCT DO PIS NA VENDA. 
        /// CONFORME CONFIGURADO NO CADASTRO DE TIPOS DE TRANSAÇÕES (MÓDULO VENDAS) EM CASO DE PROMOÇÃO REDUÇÃO/ACRESCIMO NO ÍNDICE CONFIGURADO (MÓDULO BALCÃO, BOTÃO ENVIO ORÇAMENTO).
        /// </summary>
        public double? PctPis { get; set; }

        /// <summary>
        /// PCT DO COFINS NA VENDA. CONFORME CONFIGURADO NO CADASTRO DE TIPOS DE TRANSAÇÕES (MÓDULO VENDAS) EM CASO DE PROMOÇÃO REDUÇÃO/ACRESCIMO NO ÍNDICE CONFIGURADO (MÓDULO BALCÃO, BOTÃO ENVIO ORÇAMENTO).
        /// </summary>
        public double? PctCofins { get; set; }

        /// <summary>
        /// VALOR TOTAL DA NOTA REFERENTE A PEÇA. VALOR EM QUANTIDADE X VALOR DO CMAPO PREÇO (COM OS DESCONTOS APLICADOS)
        /// </summary>
        public decimal? ValTotalNotaItem { get; set; }

        /// <summary>
        /// VALOR DO ICMS
        /// </summary>
        public decimal? ValIcms { get; set; }

        /// <summary>
        /// VALOR DO ICMS INCIDENTE SOBRE O FRETE E SEGURO
        /// </summary>
        public decimal? ValIcmsFreteSeguro { get; set; }

        /// <summary>
        /// VALOR DO IPI
        /// </summary>
        public decimal? ValIpi { get; set; }

        /// <summary>
        /// VALOR DO FRETE
        /// </summary>
        public decimal? ValFrete { get; set; }

        /// <summary>
        /// VALOR DO SEGURO
        /// </summary>
        public decimal? ValSeguro { get; set; }

        /// <summary>
        /// VALOR DOS ENCARGOS FINANCEIROS
        /// </summary>
        public decimal? ValEncargosFinanceiros { get; set; }

        /// <summary>
        /// VALOR DO FRETE (FORMAÇÃO PREÇO FISCAL - FPF).
        /// </summary>
        public decimal? ValFretePf { get; set; }

        /// <summary>
        /// VALOR DO ICMS INCIDENTE SOBRE O FRETE. FORMAÇÃO DO PREÇO FISCAL (FPF)
        /// </summary>
        public decimal? ValIcmsFretePf { get; set; }

        /// <summary>
        /// VALOR DA EMBALAGEM
        /// </summary>
        public decimal? ValEmbalagem { get; set; }

        /// <summary>
        /// VALOR DO ICMS RETIDO NA FONTE
        /// </summary>
        public decimal? ValIcmsRetido { get; set; }

        /// <summary>
        /// VALOR DO FECEP
        /// </summary>
        public decimal? ValFcpSt { get; set; }

        /// <summary>
        /// VALOR DO FECEP NORMAL
        /// </summary>
        public decimal? ValFcp { get; set; }
       

        /// <summary>
        /// IDENTIFICAÇÃO DA EMPRESA (GERADA NO CADASTRO DE EMPRESAS, MÓDULO INICIAL DO SISTEMA). ESTE CAMPO DEVE TER O MESMO VALOR EXISTENTE NO CAMPO DE NUMERAÇÃO DE MOVIMENTAÇÃO DE NOTAS. OBSERVAÇÃO: ESTE CAMPO E MAIS OS CAMPOS REVENDAM, FATOPERACAO, DOCUMENTO, SERIE E OSSEQ DEVEM EXISTIR E TEREM O MESMO VALOR NA TABELA DISTINVEL.
        /// </summary>
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DA REVENDA (GERADA NO CADASTRO DE REVENDAS, MÓDULO INICIAL DO SISTEMA). ESTE CAMPO DEVE TER O MESMO VALOR EXISTENTE NO CAMPO DE NUMERAÇÃO DE MOVIMENTAÇÃO DE NOTAS. OBSERVAÇÃO: ESTE CAMPO E MAIS OS CAMPOS EMPRESA, FATODUPLICATA, DUPLICATA E OS DEVEM EXISTIR E TEREM O MESMO VALOR NA TABELA DE EMISSOES DE CT-E
        /// </summary>
        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DO TIPO DA TRANSAÇÃO (GERADO NO CADASTRO DE TIPOS DE TRANSAÇÕES, MÓDULO INICIAL DO SISTEMA) E SERÁ USADO TAMBÉM. TAMBEM NO MÓDULO ESTOQUE, NA CONSULTA/DIGITAÇÃO DE MOVIMENTAÇÕES DE PEÇAS (NOTAS, REMESSAS NEMEMORIAS, REGULARIZAÇÕES,...) DE FORMA QUE A VALORIZAÇÃO INICIAL DA COLUNA PREÇO DA PEÇA NA TELA SERÁ A INDICAÇÃO EXISTENTE NO CMAPO IDENTIFICADO COMO "VALORIZAÇÃO".
        /// </summary>
        [Required, MaxLength(3)]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DO NÚMERO DA NOTA FISCAL, DUPLICATAS, DEVOLUÇÕES, REMESSAS OU ENTRADAS DIVERSAS NEMEMORIAS. OBSERVAÇÃO: ESTE CAMPO E MAIS OS CAMPOS EMPRESA, REVENDA, TIPOTRANSACAO, SERIENF, ENTRADA E CONTADOR DEVEM EXISTIR E TEREM O MESMO VALOR NA TABELA DISTINVEL.
        /// </summary>
        [Required, Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// NÚMERO DA SÉRIE DA NOTA FISCAL. OBSERVAÇÃO: ESTE CAMPO E MAIS OS CAMPOS EMPRESA, REVENDA, TIPOTRANSACAO, DOCUMENTO, ENTRADA E CONTADOR DEVEM EXISTIR E TEREM O MESMO VALOR NA TABELA DISTINVEL.
        /// </summary>
        [Required, MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// CÓDIGO SEQÜENCIA PARA A TRANSAÇÃO.NÃO ESPECIFICAR PARA ENTRADAS E DEVOLUÇÕES ATIVAR PARA NF DE SAÍDA, DUP, REMSESAS E EDNEMEMORIAS. OBSERVAÇÃO: ESTE CAMPO E MAIS OS CAMPOS EMPRESA, REVENDA, TIPOTRANSACAO, DOCUMENTO, ENTRADA E NUMEROSERIE DEVEM EXISTIR E TEREM O MESMO VALOR NA TABELA DISTINVEL.
        /// </summary>
        [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }

        /// <summary>
        /// IDENTIFICA POR QUE ITEM A PEÇA EXISTE NO ESTOQUE.
        /// </summary>
        public int? ItemEstoque { get; set; }

        /// <summary>
        /// GUARDA O VALOR DO SERVIÇO - SERVIÇOS PRESTADOS POR TRANSPORTADORAS COMANDER
        /// </summary>
        public decimal? ValServicoComander { get; set; }

        /// <summary>
        /// VALOR DA MAJORAÇÃO. MAJORAÇÃO PECAS OFICINA
        /// </summary>
        public decimal? ValMajoracaoCofins { get; set; }

        /// <summary>
        /// VALOR DA DESPESA ADUANEIRA PIS OFICINA
        /// </summary>
        public decimal? ValDespAduaneira { get; set; }

        /// <summary>
        /// VALOR DO ICMS RETIDO
        /// </summary>
        public decimal? ValIcmsRetidoPf { get; set; }

        /// <summary>
        /// VALOR DO DESCONTO
        /// </summary>
        public decimal? ValDesconto { get; set; }

        /// <summary>
        /// Ordem da transacao do registro de Nota/Movimento Item - Gerado automaticamente ao Finalizar uma Venda
        /// </summary>
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int OrdemTransacao { get; set; }

        /// <summary>
        /// VALOR DO PIS IDEFERIDO
        /// </summary>
        public decimal? ValPisFpf { get; set; }

        /// <summary>
        /// VALOR DO COFINS DFERIDO
        /// </summary>
        public decimal? ValCofinsFpf { get; set; }

        /// <summary>
        /// Ordem da Nota/Movimento do Item
        /// </summary>
        [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Ordem { get; set; }

        /// <summary>
        /// VALOR DO CREDITO DO ICMS DO SIMPLES NACIONAL
        /// </summary>
        public decimal? ValCreditoIcmsSimplesNac { get; set; }

        /// <summary>
        /// INDICA SE AS PECAS IRA INCIDIR ICMS RETIDO PARA COMPOR CUSTO
        /// </summary>
        public char? SomaIcmretCusto { get; set; }

        /// <summary>
        /// INDICA SE AS PECAS IRA INCIDIR ICMS RETIDO PARA COMPOR CUSTO
        /// </summary>
        public char? RegimeEspecialSt { get; set; }

        /// <summary>
        /// INDICA SE AS PECAS IRA INCIDIR ICMS NORMAL PARA COMPOR CUSTO
        /// </summary>
        public char? SomaIcmsNormalCusto { get; set; }

        /// <summary>
        /// DATA ENTRADA/SAIDA- POSTERIOR A CORREÇÃO DATA PF. DATA QUE ENTROU NA TABELA.
        /// </summary>
        [Required]
        public DateTime DtaEntradaSaida { get; set; }

        /// <summary>
        /// INDICA SE INCIDE IPI NA BASE ICMS
        /// </summary>
        public char? SomaIpiBaseIcms { get; set; }

        /// <summary>
        /// FATOPERACAO ORIGINAL DA NF DO REMETENTE/PRORIETARIO OBSERVACAO AMARRACAO COM A TABELA DE FATOPERACAO
        /// </summary>
        public int? FatoperacaoOriginal { get; set; }

        /// <summary>
        /// INDICA SE A NOTA TEM O ITEM IMPORTADO
        /// </summary>
        public char? NotaProdutoImportado { get; set; }

        /// <summary>
        /// INDICA SE DEDUZ O ICMS FPF DO CUSTO DA PECA
        /// </summary>
        public char? DeduzIcmsFpfCustoPeca { get; set; }

        /// <summary>
        /// INDICA SE INSERE O VALOR DO ICMSST NA BASE DE CALCULO DO PIS/COFINS NORMAL
        /// </summary>
        public char? SomarIcmsstBasePiscofins { get; set; }

        /// <summary>
        /// INDICA SE A, BASE DE CALCULO DO ICMS RETIDO TERA O VALOR BRUTO OU O LIQUIDO
        /// </summary>
        public char? BaseIcmsRetidoBruto { get; set; }

        /// <summary>
        /// INDICA SE A ENTRADA PERTENCE A FATO PERACAO DE INDUSTRIALIZACAO OU NAO
        /// </summary>
        public char? EntradaIndustrializacao { get; set; }

        /// <summary>
        /// INDICA SE SOMA O IPI NA BASE DE CALCULO DO PIS/COFINS DA DEVOLUCAO DE SAIDA
        /// </summary>
        public char? SomarIpiPisCofinsDevSai { get; set; }

        /// <summary>
        /// DEFINE O TIPO DA TRANSACAO.S - AUMENTA ESTOQUEC - CONSIGNADAD - DE TERCEIROST - TERCEIROSE - DEVOLVIDO
        /// </summary>
        [Required]
        public char Tipo { get; set; }

        /// <summary>
        /// TIPO F - SAIDA DE FATURAMENTO COf -ORC DE FATURAMENTO
        /// </summary>
        [Required]
        public char SubtipoTransacao { get; set; }

        /// <summary>
        /// INDICA SE A NOTA CALCULA O PISCOFINS
        /// </summary>
        public char? CalculaPisCofins { get; set; }

        /// <summary>
        /// INDICA SE A NOTA ISENTA PISCOFINS
        /// </summary>
        public char? IsentoPisCofinsPecas { get; set; }

        /// <summary>
        /// INDICA SE A PECA SERA EXCLUIDO O FCP DA BASE DO PIS/COFINS
        /// </summary>
        public char? ExcluirFcpBasePisCofins { get; set; }

        /// <summary>
        /// INDICA SE A PECA SERA EXCLUIDO O ICMS DA BASE DO PIS/COFINS
        /// </summary>
        public char? ExcluirIcmsBasePisCofins { get; set; }

        /// <summary>
        /// VALOR DA SUFRAMA
        /// </summary>
        public decimal? ValSuframa { get; set; }

        /// <summary>
        /// CODIGO 910/911 VALOR DO ICMS NORMAL PARA A UF DE DESTINO (COMPLEMENTAR)
        /// </summary>
        public decimal? ValorIcmsAuxOutros { get; set; }

        /// <summary>
        /// VALOR DO ICMS RETIDO
        /// </summary>
        public decimal? ValorIcmsretArecolher { get; set; }

        /// <summary>
        /// VALOR DO ICMS COMBPOBREZA
        /// </summary>
        public decimal? ValIcmsCombPobreza { get; set; }

        /// <summary>
        /// INDICA SE SUBSTITUIRA AS PARCELAS DE PISCOFINS DE UMA PECA
        /// </summary>
        public char? SubstPiscofinsPeca { get; set; }

        /// <summary>
        /// INDICA SE SOMA O ICMS ANTECIPADO AO CUSTO
        /// </summary>
        public char? SomaIcmsAntecipadoCusto { get; set; }

        /// <summary>
        /// VALOR DO ICMS ANTECIPADO
        /// </summary>
        public decimal? ValIcmsAntecipado { get; set; }

        /// <summary>
        /// VALOR DO FCP EFETIVO
        /// </summary>
        public decimal? ValFcpEfetivo { get; set; }

        /// <summary>
        /// VALOR DO FCP ST A RECOLHER
        /// </summary>
        public decimal? ValFcpStARecolher { get; set; }
    }
}
