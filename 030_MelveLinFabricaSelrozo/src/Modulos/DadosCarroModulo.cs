/*
 * Looks up the chassis and exterior colour description of the vehicle on a sales proposal. It
 * joins the vehicle, colour, proposal and ficha tables, filters them by company, resale and
 * contact, and asks the shared Conexao instance for one DadosCarroModel.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Selrozo.Modulos
{

    public class DadosCarroModulo
    {
        public DadosCarroModel Get(int empresa, int revenda, long contato)
        {
            var sql = @"
                        select
                        vv.CHASSI as Chassi,
                        vc.DES_COR as CorExterna
                        from VEI_VEICULO vv
                        inner join VEI_COR vc on vc.EMPRESA = vv.EMPRESA
					                        and vc.COR = vv.COR
                        inner join VEI_PROPOSTA vp on vp.EMPRESA_VEICULO = vv.EMPRESA
					                        and vp.VEICULO = vv.VEICULO
                        inner join CAC_FICHA cf on cf.EMPRESA = vp.EMPRESA
					                        and cf.REVENDA = vp.REVENDA
					                        and cf.CONTATO_PRINCIPAL = vp.CONTATO
                     ";

            // The filter goes after the joins: empresa is matched against the vehicle's company,
            // while revenda and contato are matched against the proposal.
            sql += $" where vv.EMPRESA = {empresa} and vp.REVENDA = {revenda} and vp.CONTATO = {contato} ";

            return Conexao.GetInstance().Obter<DadosCarroModel>(sql, false);

        }
    }
}
