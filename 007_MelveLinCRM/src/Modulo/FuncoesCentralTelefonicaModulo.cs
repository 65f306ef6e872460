/*
 * Dials a number or hangs up a call on the phone switch, then blocks the thread for TempoEspera
 * milliseconds before returning a status text.
 */
using MelveLin.DTO.Models.CRM;
using System.Threading;

namespace MelveLin.CRM.Modulo
{
    public class FuncoesCentralTelefonicaModulo
    {
        public string Discar(CentralTelefonicaConstructorModel VarConstructor, LigarDesligarChamadaModel ligarDesligar)
        {
            var centralTelefonicaModulo = new CentralTelefonicaModulo(VarConstructor);
            if (!string.IsNullOrEmpty(ligarDesligar.Numero))
            {
                centralTelefonicaModulo.Consulta(ligarDesligar.DDD + ligarDesligar.Numero, "");
                Thread.Sleep(ligarDesligar.TempoEspera);
                return "Chamada sendo discada";
            }
            else
            {
                // An empty number means hang up. The cast throws InvalidCastException unless the
                // request really is a CentralTelefonicaConstructorModel.
                centralTelefonicaModulo.DesligarChamadaFunc(((CentralTelefonicaConstructorModel)ligarDesligar).Empresa, ((CentralTelefonicaConstructorModel)ligarDesligar).Revenda, true, ligarDesligar.RamalOrigem);
                Thread.Sleep(ligarDesligar.TempoEspera);
                return "Chamada desligada";
            }
        }
    }
}
