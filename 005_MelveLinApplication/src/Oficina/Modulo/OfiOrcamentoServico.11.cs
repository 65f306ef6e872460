namespace MelveLin.Application.Oficina.Modulo
{
    using MelveLin.DTO.Interfaces.Oficina;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.Infra.Modulos;
    using System.Data.Common;

    /// <summary>
    /// Implementa os métodos da interface <see cref="IOfiOrcamentoServico"/>.
    /// </summary>
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
    }
}
