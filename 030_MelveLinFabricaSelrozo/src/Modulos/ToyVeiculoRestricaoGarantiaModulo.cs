/*
 * Stops work on a vehicle that carries a warranty restriction. The check runs only when
 * CNPMarcas.VerificaMarca accepts the brand against "TOYO" and the chassis is not empty. It then
 * reads RESTRICAO for that chassis from TOY_VEICULO_RESTRICAO_GARANTIA and throws when a value
 * comes back. In every other case it returns without effect.
 */
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyVeiculoRestricaoGarantiaModulo : BaseModulo
    {
        public void ValidaRestricaoChassiChange(string chassi, string marca)
        {
            if (CNPMarcas.VerificaMarca(marca, "TOYO") && !string.IsNullOrEmpty(chassi))
            {
                string restricao = DbContext.Obter<string>($@"SELECT RESTRICAO
                                                                  from TOY_VEICULO_RESTRICAO_GARANTIA
                                                                 where CHASSI = :chassi", new { chassi = chassi });
                // A null or empty RESTRICAO means the chassis has no restriction, and the method
                // returns normally.
                if (!string.IsNullOrEmpty(restricao))
                {
                    string sRestricao = "";
                    // Only the codes M, B and P map to a description. Any other non-empty code
                    // still throws, with nothing after the colon in the message.
                    if (restricao == "M") sRestricao = "MODIFICAÇÃO.";
                    else if (restricao == "B") sRestricao = "BLINDAGEM.";
                    else if (restricao == "P") sRestricao = "PERDA TOTAL.";
                    // Status 412 is passed to BeltaroException, so the caller sees a failed
                    // precondition and not a server error.
                    throw new BeltaroException("Chassi " + chassi + " com Restrição de Garantia: " + sRestricao, null, 412);
                }
            }
        }
    }
}
