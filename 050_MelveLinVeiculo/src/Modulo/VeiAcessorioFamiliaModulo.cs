/*
 * Manages the link rows in VEI_ACESSORIO_FAMILIA that tie an accessory code to family numbers
 * within a company. IncluiListaFamilias reads the links already stored through
 * VeiFamiliaModulo.ObterAcessoriosFamilias. It then calls PostVeiAcessorioFamilia only for the
 * numbers in a comma-separated list that are not yet linked. It never removes links;
 * DeleteVeiAcessorioFamilia removes them one at a time.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAcessorioFamiliaModulo
    {
        public void PostVeiAcessorioFamilia(int Empresa, string Acessorio, int Familia)
        {
            var Sql = $@"INSERT INTO VEI_ACESSORIO_FAMILIA
                                (EMPRESA,ACESSORIO,FAMILIA)
                             VALUES ({Empresa},'{Acessorio?.Replace("'", "''")}',{Familia})";
            Conexao.GetInstance().ManipulasiData(Sql);
        }
        public void DeleteVeiAcessorioFamilia(int Empresa, string Acessorio, int Familia)
        {
            var sql = $@"Delete from VEI_ACESSORIO_FAMILIA
                            where EMPRESA   = {Empresa}
                            and ACESSORIO = '{Acessorio?.Replace("'", "''")}'
                            and FAMILIA   = {Familia}";
            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// For example, with family 5 already linked and the input "2,5", only 2 is inserted. The
        /// stored list is read once before the loop, so a number that repeats in the input and is
        /// not yet stored is inserted once for each occurrence.
        /// </summary>
        public void IncluiListaFamilias(int Empresa, string Acessorio, string FamiliasSelecionados)
        {
            VeiFamiliaModulo familiasModulo = new VeiFamiliaModulo();

            var FamiliasAcessorio = familiasModulo.ObterAcessoriosFamilias(Empresa, Acessorio);

            var familiaExiste = false;
            // Empty entries, such as those from an empty string, are skipped; spaces around
            // numbers still make the text comparison below miss.
            var FamiliaSelecionado = FamiliasSelecionados.Split(",", StringSplitOptions.RemoveEmptyEntries);

            foreach (string obj in FamiliaSelecionado)
            {
                familiaExiste = false;
                foreach (VeiAcessorioFamiliaRequest familiaRegistrada in FamiliasAcessorio)
                {
                    if (familiaRegistrada.Familia.ToString() == obj)
                    {
                        familiaExiste = true;
                        break;
                    }
                }

                if (!familiaExiste)
                {
                    // int.Parse throws on any entry that is not a plain integer, which stops the
                    // loop after any earlier inserts.
                    PostVeiAcessorioFamilia(Empresa, Acessorio, int.Parse(obj));
                }
            }
        }
    }
}
