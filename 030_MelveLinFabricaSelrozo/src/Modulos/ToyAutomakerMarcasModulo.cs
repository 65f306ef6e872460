/*
 * Reads brands from TOY_AUTOMAKER_MARCAS in two ways: a name-ordered list for selection, filtered
 * by optional company and dealer, and a single brand fetched by company, dealer and code. The list
 * is read through Conexao.GetInstance(), while the single lookup uses base.DbContext from
 * BaseModulo.
 */
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyAutomakerMarcasModulo : BaseModulo, IToyAutoMakerMarcasModulo
    {

        /// <summary>
        /// Company and dealer filters apply only when above zero. For example, Revenda=3 alone
        /// yields " and REVENDA = 3". With IncluiSelecione, the first entry is codigoMarca -1 named
        /// "SELECIONE", followed by the database rows.
        /// </summary>
        public List<ToyAutomakerMarcasModel> ObterMarcas(int Empresa = 0, int Revenda = 0, bool IncluiSelecione = true)
        {
            string filtros = "";
            if (Empresa > 0) { filtros += $" and EMPRESA = {Empresa}"; }
            if (Revenda > 0) { filtros += $" and REVENDA = {Revenda}"; }

            List<ToyAutomakerMarcasModel> retorno = new List<ToyAutomakerMarcasModel>();

            if (IncluiSelecione)
            {
                retorno.Add(new ToyAutomakerMarcasModel()
                {
                    codigoMarca = -1,
                    nomeMarca = "SELECIONE"
                });
            }
            retorno.AddRange(Conexao.GetInstance().ObterLista<ToyAutomakerMarcasModel>(string.Format(SQL_LISTA_MARCAS, filtros)));
            return retorno;
        }



        /// <summary>
        /// All three keys are passed as bind parameters, and the properties of the anonymous object
        /// supply :empresa, :revenda and :codigoMarca by name. The aliases map the columns onto
        /// ToyAutomakerMarcasModel.
        /// </summary>
        public ToyAutomakerMarcasModel RetornaDadosAutomakerMarcas(int empresa, int revenda, int codigoMarca)
        {
            return base.DbContext.Obter<ToyAutomakerMarcasModel>(
                    @"select CODIGO_MARCA codigoMarca,
                             NOME_MARCA nomeMarca
                        from TOY_AUTOMAKER_MARCAS
                       where EMPRESA = :empresa
                         and REVENDA = :revenda
                         and CODIGO_MARCA = :codigoMarca",
                    new
                    {
                        empresa = empresa,
                        revenda = revenda,
                        codigoMarca = codigoMarca
                    }
            );
        }

        /// <summary>
        /// Filled by string.Format, with {0} replaced by the filter text. "where 1 = 1" keeps the
        /// query valid when no filter is added.
        /// </summary>
        private string SQL_LISTA_MARCAS = @"select CODIGO_MARCA codigoMarca,
                                           NOME_MARCA nomeMarca
                                      from TOY_AUTOMAKER_MARCAS
                                     where 1 = 1
                                     {0}
                                     order by NOME_MARCA";

    }
}
