using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Customer data used in counter service. BloqueioCredito is an int, but it carries a
    /// RegularExpression attribute. That attribute validates the value's string form, so only 0..5
    /// pass; for example, 12 fails the check. Many S/N flags are nullable chars with no check, so
    /// null must be handled as its own case.
    /// </summary>
    public class DadosClienteAtendimentoBalcao
    {
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DA INSCRIÇÃO ESTADUAL DO CLIENTE
        /// </summary>
        [MaxLength(20)]
        public string InscricaoEstadual { get; set; }

        /// <summary>
        /// INSCRIÇÃO NA SUFRAMA DO ESTADO DO AMAZONAS
        /// </summary>
        public long? InscricaoSuframa { get; set; }
        
        /// <summary>
        /// INDICA SE DEVE CALCULAR RETENÇÃO DE PIS E COFINS EM PECAS PARA O CLIENTE.
        /// </summary>
        [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? CalculaPccPecas { get; set; }

        /// <summary>
        /// INDICA INFORMAÇÃO REFERENTE AO INCIDENCIA DE PIS NA NOTA.
        /// </summary>
        [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? IncidePisST { get; set; }

        /// <summary>
        /// Usaremos também nas transações que envolvem ST com relação a inclusão ou não de COFINS. É utilizado no cálculo da Lucro Pisa Real...
        /// </summary>
        [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? IncideCofinsST { get; set; }

        /// <summary>
        /// SPED PISCOFINS NAS TRANSACOES COM SUBSTITUIÇÃO TRIBUTARIA INCIDINDO O RETENÇÃO DE CSLL
        /// </summary>
        public char? IncideCsll { get; set; }

        /// <summary>
        /// VALOR DA BASE PCC
        /// </summary>
        public decimal? ValorBasePcc { get; set; }

        /// <summary>
        /// INDICA OS ORGAOS PUBLICOS DO CLIENTE S=SIM OU N=NAO
        /// </summary>       
        public char? EhOrgaoPublico { get; set; }

        /// <summary>
        /// IDENTIFICA SE O CLIENTE E PRODUTOR RURAL  S - SIM  N - NAO
        /// </summary>  
        public char? ProdutorRural { get; set; }

        /// <summary>
        /// E UFDE ENTREGAO DO CLIENTE
        /// </summary>
        public string UfEntrega { get; set; }

        /// <summary>
        /// IDENTIFICA SE O CLIENTE E PESSOA FISICA OU JURIDICA.
        /// </summary>
        public char FisicaJuridica { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DA CATEGORIA DO CLIENTE
        /// </summary>
        public int? Categoria { get; set; }

        /// <summary>
        /// INDICA QUE O ICMS DESTACADO DE DEVE-SE SUBTRAIR DO TOTAL DA NOTA
        /// </summary>
        public char? IcmsComoDesconto { get; set; }

        /// <summary>
        /// INDICA SE O CLIENTE ESTA ENQUATRADO NO REGIME SIMPLES NACIONAL - S -SIM N - NÃO
        /// </summary>
        public char? ReterIR { get; set; }
        /// <summary>
        /// These two fields have no doc comment. PctCargaTribMedia is a nullable decimal
        /// percentage.
        /// </summary>
        public char? EnquadradoNoSimples { get; set; }
        public decimal? PctCargaTribMedia { get; set; }

        /// <summary>
        /// SPED PC TIPO DE RETENÇÃO REFERENTE A LUCRO PRESUMIDO S - SIM OU E- ESTABELECIMENTO
        /// </summary>
        public char? RetemPisCofins { get; set; }

        /// <summary>
        /// INDICA OS TIPOS DE BLOQUEIOS FINANCEIRO.
        /// </summary>
        [RegularExpression("[012345]", ErrorMessage = "0 -> Sem bloqueio  1 -> Crédito normal  2 -> Antes consultar  3 -> Crédito suspenso  4 -> Advogado  5 -> Venda suspensa")]
        public int BloqueioCredito { get; set; }

        /// <summary>
        /// IDENTIDFICA SE O CLIENTE E ESTRANGEIRO OU NÃO
        /// </summary>
        public char? ClienteEstrangeiro { get; set; }

        /// <summary>
        /// IDENTIFICA E CONDIÇÃO DE PAGAMENTO DO CLIENTE
        /// </summary>
        public string Cgc { get; set; }

        /// <summary>
        /// IDENTIFICA SE CLIENTE E PESSOA FISICA
        /// IDENTIFICA O LIMITE DE DESCONTO PARA APROVEITAMENTO DE VENDAS, CONFIGURADO NO CADASTRO ELE CLIENTE.
        /// </summary>
        public long? Cpf { get; set; }
        /// <summary>
        /// Discount percentage. It may be null.
        /// </summary>
        public decimal? PercentualDeDesconto { get; set; }

        /// <summary>
        /// GUARDA O , NOME DO LOCAL ONDE TRABALHA.
        /// </summary>
        public string Municipio { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DA UF DA EMPRESA.
        /// </summary>
        public string Uf { get; set; }

        /// <summary>
        /// INDICA O LIMITE DE CREDITO PARA COMPRAR A CREDITO
        /// </summary>
        public decimal? LimiteCredito { get; set; }

        /// <summary>
        /// IDENTIFICA O CODIGO DO GRUPO DO CLIENTE
        /// </summary>
        public int? GrupoCliente { get; set; }

        /// <summary>
        /// INDICA O LIMITE PARA O GRUPO DO CLIENTE
        /// </summary>
        public int? LimiteGrupo { get; set; }

        /// <summary>
        /// INDICA A SITUAÇÃO DO CRÉDITO DO CLIENTE 0-Não Aprovado 1-Aprovado 
        /// </summary>
        public int SituacaoCredito { get; set; }

        /// <summary>
        /// INDICA REFERENTE AO CAMPO CPF OU CNPJ COM E SEM PONTUAÇÃO PARA SPED REINF
        /// </summary>
        public string CgcCpf { get; set; }       
        

        /// <summary>
        /// INDICA SE COBRA TAXA ADMNISTRATIVA EM VENDAS ROTATIVAS
        /// </summary>
        public char CobraTaxa { get; set; }        

        /// <summary>
        /// Sped ReInf Tabela 18 códigos de receita para IR
        /// </summary>
        public string CodigosPagtoIrReinf { get; set; }

        /// <summary>
        /// Sped ReInf Tabela 18 códigos de receita para PCC
        /// </summary>
        public string CodigosPagtoPccReinf { get; set; }

        /// <summary>
        /// INDICADOR PARA CALCULO DE ICMS RETIDO NA OPERAÇÃO DE VENDA DE PEÇA E / OU PRODUTO E VENDA DE PEÇA
        /// </summary>
        public string CalculaIcmRetidoVendaDe { get; set; }

        /// <summary>
        /// INDICA A DATA LIMITE DO CRÉDITO, SE O CRÉDITO ESTÁ LIBERADO (SEM BLOQUEIO DE CLIENTE), ENTÃO SE ESTA DATA ESTIVER PREENCHIDA COM DATA MENOR QUE A DATA ATUAL, O CLIENTE SERÁ BLOQUEADO
        /// </summary>
        public System.DateTime? DataLimiteCredito { get; set; }

        /// <summary>
        /// INDICA SE O CRÉDITO DO GRUPO ESTÁ LIBERADO (SEM BLOQUEIO DE CLIENTE), ENTÃO SE ESTA DATA ESTIVER PREENCHIDA COM DATA MENOR QUE A DATA ATUAL, O CLIENTE SERÁ BLOQUEADO
        /// </summary>
        public System.DateTime? DataLimiteCreditoGrupo { get; set; }

        /// <summary>
        /// INDICA EM PORCENTAGEM (%) O PERCENTUAL DE IMPOSTO DE RENDA EM PEÇAS.
        /// </summary>
        public double? PercentualIRPecas { get; set; }

        /// <summary>
        /// INDICADOR NA TABELA HORARIOLINX, QUANTIDADE DE HORA SEM MINUTOS. 
        /// </summary>
        public int? HorarioColeta { get; set; }

        /// <summary>
        /// SITUAÇÃO DO CRÉDITO DO GRUPO 0 - NÃO APROVADO 1 - APROVADO
        /// </summary>
        public int? SituacaoCreditoGrupo { get; set; }

        /// <summary>
        /// INDICA UMA NEGAÇÃO OU APROVAÇÃO COM RELAÇÃO AO CLIENTE 0-DÉBITO 1-CRÉDITO 2-ANTES DE CONSULTAR 3-CRÉDITO SUSPENSO 4-ADVOGADO 5-BLOQUEADO PARA VENDA
        /// </summary>
        public int? BloqueioCreditoGrupo { get; set; }

        /// <summary>
        /// SE DEVE VALIDAR A SITUAÇÃO DO CADASTRO DO CLIENTE NO MOMENTO DA SELEÇÃO DO CLIENTE DE ORÇAMENTO OU DIRETA 
        /// </summary>
        public char? ValidaSituacaoCadastro { get; set; }

        /// <summary>
        /// INDICA SE EXISTE BLOQUEIO PARA DESCONTO NO FATURAMENTO DE PEÇAS E OU SERVIÇOS 
        /// </summary>
        public char? BloqueadoParaDesconto { get; set; }
    }
}
