/*
 * Reads the lead record for one empresa, revenda and contato from HYU_LEAD_CONTATO and returns it
 * as InicializaAbaHyuLeadContatosInteresseModel rows. The record is joined with CAC_CONTATO,
 * CAC_INTERESSE, FAT_CLIENTE and optional lookup tables. The single method builds fixed SQL text,
 * binds the three keys as named parameters and passes both to the DbContext inherited from
 * BaseModulo.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Hyundai;
using MelveLin.DTO.Models.Fabrica.Zalvirio;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Zalvirio.Modulo
{
    public class HyuLeadContatoModulo : BaseModulo
    {
        /// <summary>
        /// Inner joins mean a lead row with no matching CAC_CONTATO, CAC_INTERESSE or FAT_CLIENTE
        /// row yields an empty list. Several CAC_INTERESSE rows for the same contato, empresa and
        /// revenda each produce their own entry, so one contato can return more than one item.
        /// </summary>
        public List<InicializaAbaHyuLeadContatosInteresseModel> InicializaAbaHyuLeadContatosInteresse(int empresa, int revenda, long contato)
        {
            // No interpolation holes are used; values enter only through the :empresa, :revenda
            // and :contato placeholders. The CASE turns 'S' into 'Sim' and 'N' into 'Nao', and any
            // other value, including null, into NULL. Left joins leave Sexo, DtaNascimento, Cpf,
            // DesSubtipo and DesTipoContato null when no row matches. CAC_TIPO_CONTATO is reached
            // only through CAC_SUB_TIPO_CONTATO, so DesTipoContato is null whenever the sub-type
            // lookup misses.
            string query = @$"
        SELECT 
            FC.NOME Nome,
            FPF.SEXO Sexo,
            FPF.DTA_NASCIMENTO DtaNascimento, 
            FC.DDD_TELEFONE DddTelefone,  
            FC.TELEFONE Telefone,
            FC.E_MAIL_CASA EmailCasa, 
            FPF.CPF Cpf,
            FC.CEP_ENTREGA AS CepEntrega,
            FC.LOGRADOURO_ENTREGA AS LogradouroEntrega, 
            HLC.ID_SIEBEL AS IdSiebel, 
            CI.DTA_FECHAMENTO AS DtaFechamento, 
            HLC.ACTION_ID AS ActionId,
            HLC.ERROR_SPC_CODE AS ErrorSpcCode,
            HLC.ERROR_SPC_MESSAGE AS ErrorSpcMessage, 
            CC.DES_CONTATO AS DesContato,
            CI.MODELO AS Modelo, 
            CI.COR AS Cor,
            CI.PRECO AS Preco, 
            HLC.PROTOCOLO AS Protocolo, 
            HLC.COD_CONCESSIONARIA AS CodConcessionaria, 
            CST.DES_SUBTIPO AS DesSubtipo,
            HLC.METODO AS Metodo, 
            CC.DTA_CONTATO AS DtaContato,
            CC.PESSOA_CONTATO AS PessoaContato, 
            CC.SITUACAO AS Situacao,
            HLC.PRIORIDADE AS Prioridade, 
            HLC.INDICADOR_PCD AS IndicadorPcd, 
            CTC.DES_TIPO_CONTATO AS DesTipoContato,
            CASE CC.CLIENTE_MARCA 
                WHEN 'S' THEN 'Sim' 
                WHEN 'N' THEN 'Nao' 
            END AS ClienteMarca, 
            HLC.USADO_NA_TROCA AS UsadoNaTroca,
            HLC.OPT_IN_COTACAO AS OptInCotacao, 
            HLC.OPT_IN_CONTATO AS OptInContato, 
            HLC.NOME_CONCESSIONARIA AS NomeConcessionaria,
            HLC.STATUS_CONCESSIONARIA AS StatusConcessionaria, 
            HLC.METODO_CONTATO AS MetodoContato,
            HLC.DADOS_CAMPANHA AS DadosCampanha, 
            HLC.QUER_FINANCIAR AS QuerFinanciar, 
            HLC.TIPO_FINANCIAMENTO AS TipoFinanciamento, 
            HLC.VALOR_ENTRADA_FIN AS ValorEntradaFin,
            HLC.QTD_PARCELA_FIN AS QtdParcelaFin, 
            CI.POSSIBILIDADE_FECHAR AS PossibilidadeFechar, 
            HLC.FIRST_INTERACTION_DATE AS FirstInteractionDate,
            HLC.SALES_STATUS AS SalesStatus, 
            HLC.REASON AS Reason,
            HLC.SALE_CPF AS SaleCpf, 
            HLC.END_DATE AS EndDate,
            HLC.SALE_RESULT AS SaleResult, 
            HLC.DLR_RECEIVE_DATE AS DlrReceiveDate,
            HLC.DLR_RESPONSE_TIME AS DlrResponseTime
        FROM 
            HYU_LEAD_CONTATO HLC 
            INNER JOIN CAC_CONTATO CC ON hlc.contato = cc.contato AND hlc.empresa = cc.empresa AND hlc.revenda = cc.revenda
            INNER JOIN CAC_INTERESSE CI ON hlc.contato = ci.contato AND hlc.empresa = ci.empresa AND hlc.revenda = ci.revenda
            INNER JOIN FAT_CLIENTE FC ON cc.cliente = fc.cliente
            LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON fc.cliente = fpf.cliente
            LEFT OUTER JOIN CAC_SUBTIPO_TRAFEGO CST ON cc.subtipo_trafego = cst.subtipo AND hlc.empresa = cst.empresa AND cc.origem_trafego = cst.origem_trafego
            LEFT OUTER JOIN CAC_SUB_TIPO_CONTATO CSTC ON cc.sub_tipo_contato = cstc.sub_tipo_contato AND cc.empresa = cstc.empresa AND CC.Tipo_Contato = cstc.tipo_contato
            LEFT OUTER JOIN CAC_TIPO_CONTATO CTC ON cstc.tipo_contato = ctc.tipo_contato AND cstc.empresa = ctc.empresa
        WHERE 
            HLC.EMPRESA = :empresa
            AND HLC.REVENDA = :revenda
            AND HLC.CONTATO = :contato";

            // The anonymous object's property names must match the SQL placeholders; renaming
            // either side breaks the binding.
            return DbContext.ObterLista<InicializaAbaHyuLeadContatosInteresseModel>(query, new { empresa, revenda, contato }, true);
        }
    }
}
