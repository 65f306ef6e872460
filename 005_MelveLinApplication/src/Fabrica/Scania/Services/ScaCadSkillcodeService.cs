/*
 * Thin service over the skill-code data module for listing, reading, id lookup, creation and
 * update, with no transaction parameters and no context injection. Creation first checks that the
 * code is not already registered and throws otherwise, so only new codes reach the insert.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCadSkillcodeService
    {
        /// <summary>
        /// Created by the field initialiser with the module's parameterless constructor, so every
        /// service instance owns its own module.
        /// </summary>
        private ScaCadSkillcodeModulo bdModulo = new();

        public List<ScaCadSkillcodeModel> ObterListaScaCadSkillcode()
        {
            return bdModulo.ObterListaScaCadSkillcode();
        }
        public ScaCadSkillcodeModel ObterRegistroScaCadSkillcode(ScaCadSkillcodeBaseModel identificador)
        {
            return bdModulo.ObterRegistroScaCadSkillcode(identificador);
        }

        public int ObterIdSkillcode(string codSkillcode)
        {
            return bdModulo.ObterIdSkillcode(codSkillcode);
        }

        public string CriaRegistroScaCadSkillcode(ScaCadSkillcodeModel registro)
        {
            ValidaCodigoCadSkillCode(registro.CodSkillcode);
            return bdModulo.CriaRegistroScaCadSkillcode(registro);
        }

        public string AlteraRegistroScaCadSkillcode(ScaCadSkillcodeModel novosDadosRegistro, ScaCadSkillcodeBaseModel identificadorRegistro)
        {
            return bdModulo.AlteraRegistroScaCadSkillcode(novosDadosRegistro, identificadorRegistro);
        }

        private void ValidaCodigoCadSkillCode(string codSkillCode)
        {
            // A non-empty lookup result means the code exists, and the create is rejected with
            // code 412.
            if (!string.IsNullOrEmpty(bdModulo.PesquisaCodSkillCode(codSkillCode)))
            {
                throw new BeltaroException("Código de skill code já cadastrado, verificar código", null, 412);
            }
        }
    }
}
