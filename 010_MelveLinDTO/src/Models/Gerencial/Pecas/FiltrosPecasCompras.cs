/*
 * Holds parts purchase filter options, and the constructor gives every field a default, so a fresh
 * instance never has a null transacoesCompras.
 */
namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class FiltrosPecasCompras
    {
        public FiltrosPecasCompras()
        {
                transacoesCompras = "";
                ignorarVendasInternas = false;
                valorConsiderar = 0;
        }

        public string transacoesCompras { get; set; }
        public bool ignorarVendasInternas { get; set; }
        public int valorConsiderar { get; set; }
    }
}
