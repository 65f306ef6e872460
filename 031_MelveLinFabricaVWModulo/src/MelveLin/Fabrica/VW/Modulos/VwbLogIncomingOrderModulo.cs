/*
 * Reads and writes rows of the VWB_LOG_INCOMING_ORDER table through the inherited DbContext,
 * aliasing each column to a VwbLogIncomingOrderModel property name so results map by name. One
 * lookup fetches a single row by its full key of SEQUENCIA, EMPRESA and REVENDA. A search returns
 * a filtered list for one EMPRESA and REVENDA. An insert appends a new row and derives its
 * SEQUENCIA inside the SQL. The search and the insert accept an optional transaction so callers
 * can run them alongside other work.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.VW.Modulos
{
    public class VwbLogIncomingOrderModulo : BaseModulo
    {
        public VwbLogIncomingOrderModulo(IMelveLinDbContext? dbContext = null) : base(dbContext)
        {

        }

        /// <summary>
        /// A row is found only when all three values match, since SEQUENCIA alone is not used as
        /// the key here.
        /// </summary>
        public VwbLogIncomingOrderModel ObterRegistro(int empresa, int revenda, Int64 sequencia)
        {
            var query = @"SELECT SEQUENCIA Sequencia, 
                                    EMPRESA Empresa, 
                                    REVENDA Revenda, 
                                    PROPOSTA Proposta, 
                                    DTA_ENVIO DtaEnvio, 
                                    TIPO Tipo, 
                                    STATUS Status, 
                                    CODIGO_RETORNO CodigoRetorno,  
                                    MENSAGEM_RETORNO MensagemRetorno, 
                                    XML_ENVIO XmlEnvio, 
                                    XML_RETORNO XmlRetorno, 
                                    CHASSI Chassi, 
                                    INCOMING_ORDER IncomingOrder
                               FROM VWB_LOG_INCOMING_ORDER
                              WHERE SEQUENCIA = :sequencia 
                                AND EMPRESA = :empresa 
                                AND REVENDA = :revenda";

            return DbContext.Obter<VwbLogIncomingOrderModel>(query, new { sequencia, empresa, revenda});
        }

        /// <summary>
        /// EMPRESA and REVENDA always filter, and the other criteria each add a condition only when
        /// supplied, so calling with the defaults lists every log row of that EMPRESA and REVENDA.
        /// </summary>
        public IEnumerable<VwbLogIncomingOrderModel> PesquisarRegistro(int empresa,
                                                                       int revenda,
                                                                       int? proposta = null,
                                                                       string status = "",
                                                                       string chassi = "",
                                                                       IDbTransaction transaction = null)
        {
            var query = @"SELECT SEQUENCIA Sequencia, 
                                    EMPRESA Empresa, 
                                    REVENDA Revenda, 
                                    PROPOSTA Proposta, 
                                    DTA_ENVIO DtaEnvio, 
                                    TIPO Tipo, 
                                    STATUS Status, 
                                    CODIGO_RETORNO CodigoRetorno,  
                                    MENSAGEM_RETORNO MensagemRetorno, 
                                    XML_ENVIO XmlEnvio, 
                                    XML_RETORNO XmlRetorno, 
                                    CHASSI Chassi, 
                                    INCOMING_ORDER IncomingOrder
                               FROM VWB_LOG_INCOMING_ORDER
                              WHERE EMPRESA = :empresa 
                                AND REVENDA = :revenda";

            // Example: proposta = 5, status = "" and a chassi given yields WHERE EMPRESA, REVENDA,
            // PROPOSTA and CHASSI conditions; a null status is skipped just like the empty
            // default.
            if (proposta.HasValue)
                query += " AND PROPOSTA = :proposta";
            if (!string.IsNullOrEmpty(status))
                query += " AND STATUS = :status";
            if (!string.IsNullOrEmpty(chassi))
                query += " AND CHASSI = :chassi";
                
            // All five values are always sent as parameters, including those whose condition was
            // not appended to the query.
            return DbContext.ObterLista<VwbLogIncomingOrderModel>(query, new { empresa, revenda, proposta, status, chassi }, transaction);
        }

        public void CriarRegistro(VwbLogIncomingOrderModel model, IDbTransaction transaction = null)
        {
            // SEQUENCIA is computed in the insert as the highest value in the whole table plus
            // one, across every EMPRESA and REVENDA, with COALESCE making the first row 1 on an
            // empty table; any Sequencia set on the model is not used.
            var query = @"INSERT INTO VWB_LOG_INCOMING_ORDER
                                   (SEQUENCIA, EMPRESA, REVENDA, PROPOSTA, DTA_ENVIO, TIPO, STATUS, CODIGO_RETORNO, 
                                    MENSAGEM_RETORNO, XML_ENVIO, XML_RETORNO, CHASSI, INCOMING_ORDER)
                            VALUES (COALESCE((SELECT MAX(SEQUENCIA) FROM VWB_LOG_INCOMING_ORDER), 0) + 1, :Empresa, :Revenda, :Proposta, :DtaEnvio, :Tipo, :Status, :CodigoRetorno, 
                                    :MensagemRetorno, :XmlEnvio, :XmlRetorno, :Chassi, :IncomingOrder)";

            // The remaining values bind by name from the model, so each :Name placeholder must
            // match a property of VwbLogIncomingOrderModel.
            DbContext.Execute(query, model, transaction);
        }
    }
}
