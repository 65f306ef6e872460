/*
 * Reads one customer as a BeltaroPromoMessageCustomerAdd, mapping the name, email, document and
 * segment columns and filling the engine's other fields with fixed placeholders. The query filters
 * by customer code when one is given, and otherwise by company, dealer and contact through the
 * contact table. It runs inside the caller's transaction when one is passed.
 */
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Application.BeltaroPromo.Motor
{
    public class BeltaroPromoMotorClienteModulo : BaseModulo
    {
        /// <summary>
        /// This holds the same column list that the query in
        /// ObterClienteParaConsultaNoMotorBeltaroPromo writes out inline, with aliases matching the
        /// message's property names.
        /// </summary>
        private const string SLQ_CAMPOS_CLIENTE = @"    1 SEQ,
	                                            NULL TYPE,
	                                            CAST(FC.CLIENTE AS VARCHAR(8)) ID,
	                                            0 REMAININGAMOUNT,
	                                            0 POINTS,
	                                            COALESCE(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) EMAIL,
	                                            FC.NOME AS NAME,
	                                            '.' AS LASTNAME,
	                                            CASE WHEN FC.FISJUR = 'J' 
                                                   THEN FPJ.CGC
		                                           ELSE CAST(FPF.CPF AS VARCHAR(11))
	                                            END AS IDENTIFIER,
	                                            0 CARDNUMBER,
	                                            NULL CREDITCAMPAIGNCODE,
	                                            NULL PROFILECODE,
	                                            NULL LIMITEDBENEFITS,
	                                            CAST(FS.SEGMENTO AS VARCHAR(4)) || '-' || FS.DES_SEGMENTO AS SEGMENT,
	                                            0 AMOUNT,
	                                            NULL RAFFLEDATA ";
        public BeltaroPromoMotorClienteModulo() : this(null) { }
        public BeltaroPromoMotorClienteModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public BeltaroPromoMessageCustomerAdd ObterClienteParaConsultaNoMotorBeltaroPromo(int empresa, int revenda, long contato, int? cliente, IDbTransaction transaction = null)
        {
            // The email falls back from home to work, and the identifier is the CGC when FISJUR is
            // 'J', otherwise the CPF as text; SEGMENT joins code and description, so segment 12
            // with description "X" gives "12-X". Every other column is a constant placeholder,
            // such as '.' for the last name and 0 for the card number.
            string sql = @"  select     1 SEQ,
	                                            NULL TYPE,
	                                            CAST(FC.CLIENTE AS VARCHAR(8)) ID,
	                                            0 REMAININGAMOUNT,
	                                            0 POINTS,
	                                            COALESCE(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) EMAIL,
	                                            FC.NOME AS NAME,
	                                            '.' AS LASTNAME,
	                                            CASE WHEN FC.FISJUR = 'J' 
                                                   THEN FPJ.CGC
		                                           ELSE CAST(FPF.CPF AS VARCHAR(11))
	                                            END AS IDENTIFIER,
	                                            0 CARDNUMBER,
	                                            NULL CREDITCAMPAIGNCODE,
	                                            NULL PROFILECODE,
	                                            NULL LIMITEDBENEFITS,
	                                            CAST(FS.SEGMENTO AS VARCHAR(4)) || '-' || FS.DES_SEGMENTO AS SEGMENT,
	                                            0 AMOUNT,
	                                            NULL RAFFLEDATA 
                                FROM FAT_CLIENTE FC
                                LEFT JOIN CAC_CONTATO CC ON (CC.CLIENTE = FC.CLIENTE)
                                LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                                LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
                                LEFT JOIN FAT_SEGMENTO FS ON (FS.SEGMENTO = FC.SEGMENTO) ";
            // When a customer code is given, only that filter applies and company, dealer and
            // contact are ignored; because of the contact left join, a customer with several
            // contact rows yields one row per contact.
            if (cliente != null)
            {
                sql += " WHERE FC.CLIENTE = :cliente ";
            }
            else
            {
                // Filtering on CC columns drops customers without a matching contact row, so this
                // branch behaves like an inner join on the contact table.
                sql += @" WHERE CC.EMPRESA = :empresa 
                            AND CC.REVENDA = :revenda
                            AND CC.CONTATO = :contato  ";
            }

            // All four parameters are always bound, including a null cliente, and the transaction
            // defaults to null.
            return DbContext.Obter<BeltaroPromoMessageCustomerAdd>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                cliente = cliente
            }, transaction);
        }
    }
}
