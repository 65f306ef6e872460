using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using System;
using System.Collections.Generic;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Records of a file layout (GER_REGISTRO_CAPA / GER_REGISTRO_CAMPO) loaded by process, each one a
    /// RegistroLayout whose fields are set by name and whose Linha is the formatted line. A record
    /// keeps its field values from one line to the next until they are set again.
    /// </summary>
    public class LayoutModulo
    {
        private readonly Dictionary<string, IRegistroLayout> registros = new();

        /// <summary>
        /// Loads every record of the process, replacing any loaded before.
        /// </summary>
        public void FromDb(string processo)
        {
            Carregar(new GerRegistroCapaModulo().ObterListaGerRegistroCapa(processo));
        }

        /// <summary>
        /// Loads the named records of the process, replacing any loaded before.
        /// </summary>
        public void FromDb(string processo, params string[] nomeRegistro)
        {
            Carregar(new GerRegistroCapaModulo().ObterListaGerRegistroCapa(processo, nomeRegistro));
        }

        private void Carregar(List<GerRegistroCapaModel> capas)
        {
            registros.Clear();

            foreach (var capa in capas)
            {
                registros[capa.NomeRegistro] = new RegistroLayout(capa);
            }
        }

        /// <summary>
        /// Adds one record of the process; a record already loaded is kept with its values.
        /// </summary>
        public void AddNomeRegistro(string processo, string nomeRegistro)
        {
            if (registros.ContainsKey(nomeRegistro)) return;

            var capa = new GerRegistroCapaModulo().ObterGerRegistroCapa(processo, nomeRegistro)
                ?? throw new ArgumentNullException($"Registro {nomeRegistro} não existe!");

            registros[nomeRegistro] = new RegistroLayout(capa);
        }

        public IRegistroLayout RegistroByName(string name)
        {
            return registros.TryGetValue(name, out var registro) ? registro : throw new ArgumentNullException($"Registro {name} não existe!");
        }
    }
}
