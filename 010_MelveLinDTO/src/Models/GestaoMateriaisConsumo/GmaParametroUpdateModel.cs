namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    /// <summary>
    /// Parameters of the GMA_PARAMETRO update: the new values of the row, under their own names,
    /// and the key the row had (OriginalParametro), since the update may change PARAMETRO.
    /// </summary>
    public class GmaParametroUpdateModel : GmaParametroModel
    {
        public int OriginalParametro { get; set; }

        public GmaParametroUpdateModel(GmaParametroModel registro, GmaParametroBaseModel identificadorRegistro)
        {
            foreach (var propriedade in typeof(GmaParametroModel).GetProperties())
            {
                if (propriedade.CanRead && propriedade.CanWrite)
                    propriedade.SetValue(this, propriedade.GetValue(registro));
            }

            OriginalParametro = identificadorRegistro.Parametro;
        }
    }
}
