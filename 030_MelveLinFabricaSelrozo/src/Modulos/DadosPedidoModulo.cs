/*
 * Loads the header and totals of a vehicle sales order for one proposal in a single query. The
 * query joins salesperson, negotiation and dealer parameters, and adds correlated subqueries for
 * delivery forecast, optionals and accessories. The approval flag and title depend on the
 * situation code and the firm-order flag. The accessory totals follow the same price fallback as
 * the accessory list.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class DadosPedidoModulo : BaseModulo
    {
        /// <summary>
        /// PropostaAprovada is 'S' only for the listed situation codes. The title uses the
        /// approved-proposal text from VEI_PARAMETRO when the proposal is approved or is a firm
        /// order, and the open-proposal text otherwise. The delivery forecast is the latest
        /// scheduled contact date of the highest-id pending 'ENT' activity for the proposal's
        /// contact. It is null when no such activity exists.
        /// </summary>
        public DadosPedidoModel Get(int empresa, int revenda, int proposta)
        {
            // Accessories flagged SOMAR = 'N' count both as discount and in valoracessorios.
            // Example: VAL_DESCONTO 500, accessories of 200 with SOMAR 'N' and 300 with 'S', and
            // no vehicle optionals give valordesconto 700 and valoracessorios 500.
            string SQL = @"
                    SELECT
                            case when PRO.SITUACAO in ('2', '5', '7', '9') then 'S' else 'N' end as PropostaAprovada,
                            case when PRO.SITUACAO in ('2', '5', '7', '9') or coalesce(PRO.FIRM_ORDER, 'N') = 'S' then TITULO_PROPOSTA_APROVADA else TITULO_PROPOSTA_ABERTA end as Titulo,
                            coalesce(PRO.FIRM_ORDER, 'N') as FirmOrder,
                            PRO.PROPOSTA as numpedido,
                            PRO.DTA_EMISSAO as datapedido,
							(select MAX(CA2.DTA_CONTATO_AGENDADO) 
							   from CAC_ATIVIDADE CA2
							  where CA2.ID_ATIVIDADE = CA.ID_ATIVIDADE
                                and CA2.EMPRESA = CA.EMPRESA
				                and CA2.REVENDA = CA.REVENDA
				                and CA2.CONTATO = CA.CONTATO) as previsaoentrega,
                            VEN.NOME as vendedor,
		                    PRO.TIPO_VENDA as TipoDeVenda,
                            PRO.CONTATO as contato,
                            NEG.VAL_VEICULO as valorveiculo,
                            NEG.VAL_FRETE as valorfrete,
                            NEG.VAL_SEGURO as valorseguro,
                            NEG.VAL_DESCONTO + (SELECT COALESCE(sum(VAN.VAL_ACESSORIO) , 0) FROM VEI_ACESSORIO_NEGOCIACAO VAN WHERE
                                  VAN.EMPRESA = :empresa AND
                                    VAN.REVENDA = :revenda AND
                                    VAN.PROPOSTA = :proposta AND
                                    VAN.SOMAR = 'N')  as valordesconto,
                            NEG.VAL_BONUS as valorbonus,
                            UPPER(PRO.OBSERVACAO) as observacoes,
                            (SELECT COALESCE(sum(VAL_OPCIONAL),0) 
                            FROM VEI_PROPOSTA_OPCIONAL VPO
                            WHERE VPO.EMPRESA  = PRO.EMPRESA
                              AND VPO.REVENDA  = PRO.REVENDA
                              AND VPO.PROPOSTA = PRO.PROPOSTA) as valoropcionais,
                            COALESCE((SELECT sum(COALESCE(P.VAL_OPCIONAL, E.VAL_OPCIONAL, M.VAL_OPCIONAL)) as valopcional
                              FROM VEI_PROPOSTA_OPC_VEIC P 
                             INNER JOIN VEI_PROPOSTA_VEICULO V 
                               ON (V.EMPRESA  = P.EMPRESA AND 
                                   V.REVENDA  = P.REVENDA AND 
                                   V.PROPOSTA = P.PROPOSTA) 
                             INNER JOIN VEI_OPCIONAL_MODELO M 
                               ON (M.EMPRESA  = P.EMPRESA AND 
                                   M.MODELO   = P.MODELO  AND
                                   M.OPCIONAL = P.OPCIONAL) 
                             INNER JOIN VEI_OPCIONAL O 
                               ON (O.OPCIONAL = M.OPCIONAL)
                             LEFT OUTER JOIN VEI_OPCIONAL_MODELO_EDICAO E
                               ON (E.EMPRESA  = P.EMPRESA  AND 
                                   E.MODELO   = P.MODELO   AND
                                   E.OPCIONAL = P.OPCIONAL AND
                                   E.ANO_MODELO = V.ANO_MODELO AND
                                   E.EDICAO   = V.EDICAO)
                                WHERE P.EMPRESA  = PRO.EMPRESA
                                  AND P.REVENDA  = PRO.REVENDA
                                  AND P.PROPOSTA = PRO.PROPOSTA) , 0) + (SELECT COALESCE(sum(VAN.VAL_ACESSORIO) , 0) FROM VEI_ACESSORIO_NEGOCIACAO VAN WHERE
                                  VAN.EMPRESA = :empresa AND
                                    VAN.REVENDA = :revenda AND
                                    VAN.PROPOSTA = :proposta )  as valoracessorios
                    FROM VEI_PROPOSTA PRO
                   inner join FAT_VENDEDOR VEN on (PRO.EMPRESA  = VEN.EMPRESA AND PRO.REVENDA  = VEN.REVENDA AND PRO.VENDEDOR = VEN.VENDEDOR)
                   inner join VEI_NEGOCIACAO NEG on (PRO.EMPRESA  = NEG.EMPRESA AND PRO.REVENDA  = NEG.REVENDA AND PRO.PROPOSTA = NEG.PROPOSTA)
                   inner join VEI_PARAMETRO VP on (PRO.EMPRESA  = VP.EMPRESA AND PRO.REVENDA  = VP.REVENDA)
                    left join (select max(CA.ID_ATIVIDADE) as ID_ATIVIDADE,
                                      CA.EMPRESA,
                                      CA.REVENDA,
                                      CA.CONTATO,
                                      CA.FICHA
                                 from CAC_ATIVIDADE CA
				                where CA.COD_ATIVIDADE in ('ENT')
				                  and CA.STATUS = 'P'
				                group by CA.EMPRESA,
                                         CA.REVENDA,
                                         CA.CONTATO,
                                         CA.FICHA
                              ) CA on (CA.EMPRESA = PRO.EMPRESA and CA.REVENDA = PRO.REVENDA and CA.CONTATO = PRO.CONTATO) ";
            // The same named placeholders are used here and inside the subqueries, so one set of
            // three values feeds every occurrence.
            SQL += " Where PRO.EMPRESA = :empresa AND PRO.REVENDA = :revenda AND PRO.PROPOSTA = :proposta ";

            // Obter maps the row into a single DadosPedidoModel, with parameters passed by name
            // instead of being written into the SQL text.
            return base.DbContext.Obter<DadosPedidoModel>(SQL, new
            {
                empresa,
                revenda,
                proposta,
            });
        }
    }
}
