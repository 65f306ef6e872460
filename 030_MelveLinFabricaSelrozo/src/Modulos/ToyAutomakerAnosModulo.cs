/*
 * Lists model years from TOY_AUTOMAKER_ANOS for selection, optionally narrowed by company, dealer,
 * brand and model codes, with a "SELECIONE" placeholder that can be put first.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyAutomakerAnosModulo : BaseModulo
    {
        /// <summary>
        /// A filter is added only when its argument is above zero, so the default 0 means no
        /// restriction. For example, Empresa=1 and Modelo=5 append " and EMPRESA = 1 and
        /// CODIGO_MODELO = 5". The placeholder uses CodigoAno -1.
        /// </summary>
        public List<ToyAutomakerAnosModel> ObterAnosModelo(int Empresa = 0, int Revenda = 0, int Marca = 0, int Modelo = 0, bool IncluiSelecione = true)
        {
            string filtros = "";
            if (Empresa > 0) { filtros += $" and EMPRESA = {Empresa}"; }
            if (Revenda > 0) { filtros += $" and REVENDA = {Revenda}"; }
            if (Marca > 0) { filtros += $" and CODIGO_MARCA = {Marca}"; }
            if (Modelo > 0) { filtros += $" and CODIGO_MODELO = {Modelo}"; }

            List<ToyAutomakerAnosModel> retorno = new List<ToyAutomakerAnosModel>();

            if (IncluiSelecione)
            {
                retorno.Add(new ToyAutomakerAnosModel()
                {
                    CodigoAno = -1,
                    AnoModelo = "SELECIONE"
                });
            }
            retorno.AddRange(base.DbContext.ObterLista<ToyAutomakerAnosModel>(string.Format(SQL_LISTA_ANOS, filtros)));
            return retorno;
        }

        /// <summary>
        /// The "where 1 = 1" clause lets every appended filter begin with "and". The column aliases
        /// match the model property names.
        /// </summary>
        private string SQL_LISTA_ANOS = @"select ANO_MODELO CodigoAno,
                                         CAST(ANO_MODELO AS VARCHAR(4)) AnoModelo
								    from TOY_AUTOMAKER_ANOS
								   where 1 = 1
                                     {0}
								   order by ANO_MODELO ";
    }
}
