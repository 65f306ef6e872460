/*
 * Declares one lookup that returns the special-need descriptions for a vehicle, keyed by its
 * chassis string.
 */
using MelveLin.DTO.Models.Oficina;
using System.Collections.Generic;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IOfiNecessidadeEspecialModulo
    {
        List<OfiNecessidadeEspecialModel> RetornaDescricaoNecessidadeVeiculo(string chassi);
    }
}
