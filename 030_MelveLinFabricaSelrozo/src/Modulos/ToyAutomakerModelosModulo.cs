/*
 * Reads vehicle models from TOY_AUTOMAKER_MODELOS. ObterModelos returns a name-ordered list
 * filtered by optional company, dealer and brand, with an optional placeholder. The list goes
 * through Conexao.GetInstance(), while the single-row lookup by company, dealer and model code
 * uses base.DbContext from BaseModulo.
 */
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyAutomakerModelosModulo : BaseModulo, IToyAutoMakerModelosModulo
    {
       
        /// <summary>
        /// Each filter is appended only for values above zero. For example, Marca=7 with the other
        /// arguments at 0 adds " and CODIGO_MARCA = 7". The placeholder, when included, has
        /// codigoModelo -1 and comes before the rows read from the database.
        /// </summary>
        public List<ToyAutomakerModelosModel> ObterModelos(int Empresa = 0, int Revenda = 0, int Marca = 0, bool IncluiSelecione = true)
        {
            string filtros = "";
            if (Empresa > 0) { filtros += $" and EMPRESA = {Empresa}"; }
            if (Revenda > 0) { filtros += $" and REVENDA = {Revenda}"; }
            if (Marca > 0) { filtros += $" and CODIGO_MARCA = {Marca}"; }

            List<ToyAutomakerModelosModel> retorno = new List<ToyAutomakerModelosModel>();

            if (IncluiSelecione)
            {
                retorno.Add(new ToyAutomakerModelosModel()
                {
                    codigoModelo = -1,
                    nomeModelo = "SELECIONE"
                });
            }
            retorno.AddRange(
                           Conexao.GetInstance().ObterLista<ToyAutomakerModelosModel>(string.Format(SQL_LISTA_MODELOS, filtros))
                      );
            return retorno;
        }

        /// <summary>
        /// Despite its name, this method selects from TOY_AUTOMAKER_MODELOS by CODIGO_MODELO. All
        /// three keys travel as bind parameters named after the properties of the anonymous object.
        /// </summary>
        public ToyAutomakerModelosModel RetornaDadosAutomakerMarcas(int empresa, int revenda, int codigoModelo)
        {
            return base.DbContext.Obter<ToyAutomakerModelosModel>(
                    @"select CODIGO_MODELO codigoModelo,
                                      NOME_MODELO nomeModelo
                                 from TOY_AUTOMAKER_MODELOS
                                where EMPRESA = :empresa
                                  and REVENDA = :revenda
                                  and CODIGO_MODELO = :codigoModelo",
                    new
                    {
                        empresa = empresa,
                        revenda = revenda,
                        codigoModelo = codigoModelo
                    }
            );
        }

        /// <summary>
        /// {0} receives the filter text built in ObterModelos. The aliases codigoModelo and
        /// nomeModelo match the model's properties.
        /// </summary>
        private string SQL_LISTA_MODELOS = @"select CODIGO_MODELO codigoModelo,
                                            NOME_MODELO nomeModelo
                                       from TOY_AUTOMAKER_MODELOS
                                      where 1 = 1
                                      {0}
                                      order by NOME_MODELO  ";
    }
}
