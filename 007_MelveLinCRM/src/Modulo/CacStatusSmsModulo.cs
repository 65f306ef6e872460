/*
 * Builds SelRegistro record selectors for SMS data by setting key type, column headers,
 * separators, choice mode, selections and command text, and then calling execute. One selector
 * reads status codes from CAC_STATUS_SMS. The other lists a fixed set of one-letter SMS type
 * codes. A third method reads an extra description from that same table.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.CRM;

namespace MelveLin.CRM.Modulo
{
    public class CacStatusSmsModulo : BaseModulo
    {
        public CacStatusSmsModulo() : this(null) { }
        public CacStatusSmsModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        
        /// <summary>
        /// Uses a numeric key and three columns, with the original description shown beside the
        /// simplified one.
        /// </summary>
        public SelRegistro SelRegistroCacStatusSms(SelRegistroCacStatusSmsRequest filtro)
        {
            var retorno = new SelRegistro();

            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Cód.";
            retorno.fCampoDescricao = "Descrição";
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.Colunas = new string[] { "Cód.", "Descrição", "Descr. Original" };

            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = filtro.MultiplaEscolha;

            // The selected columns follow the same order as the three Colunas headers, and rows
            // are ordered by code.
            retorno.fCommandText = @" select COD_STATUS_SMS, DESCRICAO_SIMPLIFICADA, DESCRICAO_ORIGINAL
                                  from CAC_STATUS_SMS
                                 order by COD_STATUS_SMS";

            retorno.fSelecionados = filtro.Selecionados;
            // Called only after every field, selections included, has been assigned.
            retorno.execute();

            return retorno;
        }

        /// <summary>
        /// Uses a string key because the codes are single letters. The rows are literals, with no
        /// table behind them.
        /// </summary>
        public SelRegistro SelRegistroTipoSms(SelRegistroCacStatusSmsRequest filtro)
        {
            var retorno = new SelRegistro();

            retorno.fChaveTipoString = true;
            retorno.fCampoChave = "Cód.";
            retorno.fCampoDescricao = "Descrição";
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.Colunas = new string[] { "Cód.", "Descrição" };

            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = filtro.MultiplaEscolha;

            // Twelve literal rows are joined by UNION. GER_DBVERSAO only provides a FROM source,
            // and UNION collapses repeats so each code appears once whatever the table's row
            // count. Descriptions are space-padded to equal width.
            retorno.fCommandText = @" select 'A' CODIGO, 'Abertura de O.S.               ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'I' CODIGO, 'Inicio de Servico              ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'C' CODIGO, 'Conclusao de O.S.              ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'P' CODIGO, 'Recebimento de Peca Requisitada' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'O' CODIGO, 'Orcamento                      ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'S' CODIGO, 'Vencimento de Seguro           ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'R' CODIGO, 'Revisao                        ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'N' CODIGO, 'Aniversario                    ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'E' CODIGO, 'Recall                         ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'G' CODIGO, 'Agendamento da Oficina         ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'T' CODIGO, 'Pós-Venda (Entrega do Veículo) ' DESCRICAO_TEMP from GER_DBVERSAO union 
             select 'M' CODIGO, 'Mala Direta                    ' DESCRICAO_TEMP from GER_DBVERSAO";

            retorno.fSelecionados = filtro.Selecionados;
            retorno.execute();

            return retorno;
        }
        
        
        public string ObterDesAdicionalStatusSms()
        {
            // The query has no WHERE clause, so the value comes from whichever CAC_STATUS_SMS row
            // the scalar read picks up.
            return DbContext.ObterScalar<string>("select DESCRICAO_ADICIONAL from CAC_STATUS_SMS");
        }
    }
}
