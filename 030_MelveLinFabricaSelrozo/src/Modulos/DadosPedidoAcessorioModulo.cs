/*
 * Lists the extras of a proposal as one list. Vehicle optionals are priced from the proposal
 * value, else the model-edition value, else the model default. Negotiated accessories are appended
 * with their own value. UNION ALL keeps duplicates and skips the sort a plain UNION would do.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class DadosPedidoAcessorioModulo : BaseModulo
    {
        public List<DadosPedidoAcessorioModel> Get(int empresa, int revenda, int proposta)
        {
            // The edition table is outer joined on model year and edition, so an optional without
            // an edition-specific price falls through to the model price.
            string SQL = @"SELECT
                            M.OPCIONAL_PUB AS opcionalpub,
                            O.DES_OPCIONAL AS descopcional,
                            COALESCE(P.VAL_OPCIONAL, E.VAL_OPCIONAL, M.VAL_OPCIONAL) AS valopcional
                        FROM
                            VEI_PROPOSTA_OPC_VEIC P
                        INNER JOIN VEI_PROPOSTA_VEICULO V ON P.EMPRESA = V.EMPRESA AND P.REVENDA = V.REVENDA AND P.PROPOSTA = V.PROPOSTA
                        INNER JOIN VEI_OPCIONAL_MODELO M ON P.EMPRESA = M.EMPRESA AND P.MODELO = M.MODELO AND P.OPCIONAL = M.OPCIONAL
                        INNER JOIN VEI_OPCIONAL O ON O.OPCIONAL = M.OPCIONAL
                        LEFT JOIN VEI_OPCIONAL_MODELO_EDICAO E ON E.EMPRESA = P.EMPRESA AND E.MODELO = P.MODELO AND E.OPCIONAL = P.OPCIONAL AND E.ANO_MODELO = V.ANO_MODELO AND E.EDICAO = V.EDICAO
                        WHERE
                            P.EMPRESA = :empresa AND P.REVENDA = :revenda AND P.PROPOSTA = :proposta
                        UNION ALL
                        SELECT
                            A.ACESSORIO AS opcionalpub,
                            A.DES_ACESSORIO AS descopcional,
                            A.VAL_ACESSORIO AS valopcional
                        FROM
                            VEI_ACESSORIO_NEGOCIACAO VAN
                        INNER JOIN VEI_ACESSORIO A ON A.EMPRESA = VAN.EMPRESA AND A.ACESSORIO = VAN.ACESSORIO
                        WHERE
                            VAN.EMPRESA = :empresa AND VAN.REVENDA = :revenda AND VAN.PROPOSTA = :proposta";


            // The anonymous object's member names bind to the :empresa, :revenda and :proposta
            // placeholders, and each is reused in both halves of the union.
            return DbContext.ObterLista<DadosPedidoAcessorioModel>(SQL, new { empresa, revenda, proposta});
        }
    }
}
