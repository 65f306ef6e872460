namespace MelveLin.DTO.Interfaces.VeiculoCompartilhado
{
    /// <summary>
    /// Bonus lookups for vehicles.
    /// </summary>
    public interface IVeiCompartilhado
    {
        /// <summary>
        /// BuscaValorBonus
        /// </summary>
        /// <param name="pfVeiculo">Veículo</param>
        /// <param name="pfChassi">Chassi</param>
        /// <param name="pfModelo">Modelo</param>
        /// <param name="pfEdicao">Edição</param>
        /// <param name="pfPacote">Pacote</param>
        /// <param name="pfDataCompra">Data compra</param>
        /// <param name="pfDataVenda">Data venda</param>
        /// <param name="pfEmpresa">Empresa</param>
        /// <param name="pfAnoFab">Ano fab</param>
        /// <param name="pfAnoMod">Ano mod</param>
        /// <param name="pfPortas">Portas</param>
        /// <param name="pfBonus">Bônus</param>
        /// <returns></returns>
        float BuscaValorBonus(string pfVeiculo, string pfChassi, string pfModelo, string pfEdicao,
            string pfPacote, string pfDataCompra, string pfDataVenda, int pfEmpresa, int pfAnoFab, int pfAnoMod,
            int pfPortas, string pfBonus = "");

        /// <summary>
        /// BuscaComunicadoBonus
        /// </summary>
        /// <param name="pfVeiculo">Veículo</param>
        /// <param name="pfChassi">Chassi</param>
        /// <param name="pfModelo">Modelo</param>
        /// <param name="pfEdicao">Edição</param>
        /// <param name="pfPacote">Pacote</param>
        /// <param name="pfDataCompra">Data compra</param>
        /// <param name="pfDataVenda">Data venda</param>
        /// <param name="pfEmpresa">Empresa</param>
        /// <param name="pfAnoFab">Ano fab</param>
        /// <param name="pfAnoMod">Ano mod</param>
        /// <param name="pfPortas">Portas</param>
        /// <param name="pfBonus">Bônus</param>
        /// <param name="pfTipo">Tipo</param>
        /// <returns></returns>
        float BuscaComunicadoBonus(string pfVeiculo, string pfChassi, string pfModelo, string pfEdicao,
            string pfPacote, string pfDataCompra, string pfDataVenda, int pfEmpresa, int pfAnoFab, int pfAnoMod,
            int pfPortas, string pfBonus, int pfTipo);
    }
}
