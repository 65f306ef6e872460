using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Fuel of a vehicle as the Selrozo documents print it: the code with its description (VEI_COMBUSTIVEL).
    /// </summary>
    public class ToyCombustivelModulo : BaseModulo
    {
        public ToyCombustivelModulo() : this(null) { }

        public ToyCombustivelModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The fuel of the code, with its description; null when the code is not registered.
        /// </summary>
        public ToyCombustivelModel ObterCombustivel(string combustivel)
        {
            string sql = @"select COMBUSTIVEL as Combustivel,
                                  DES_COMBUSTIVEL as CombustivelDescricao
                             from VEI_COMBUSTIVEL
                            where COMBUSTIVEL = :Combustivel";

            return DbContext.Obter<ToyCombustivelModel>(sql, new { Combustivel = combustivel });
        }

        /// <summary>
        /// The description of the fuel code; empty when the code is not registered.
        /// </summary>
        public string ObterDesCombustivel(string combustivel)
        {
            return ObterCombustivel(combustivel)?.CombustivelDescricao ?? "";
        }
    }
}
