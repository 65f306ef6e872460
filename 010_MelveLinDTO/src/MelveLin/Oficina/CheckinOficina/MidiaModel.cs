/*
 * Media shapes for check-in: MidiaModel groups text blocks and image strings, the DB models mirror
 * stored rows for media with tips and for text entries, and VideoMidiaModel holds a video title
 * and link.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.Oficina.CheckinOficina


{
    public class MidiaModel
    {

        /// <summary>
        /// Both lists start empty, so callers can append without null checks.
        /// </summary>
        public List<MidiaTextoModel> Textos { get; set; } = new List<MidiaTextoModel>();
        public List<string> Imagens { get; set; } = new List<string>();

    }
    public class MobMidiaDBModel
    {

        public string Id { get; set; }
        
        public string Descricao { get; set; }
        
        public int IdDica { get; set; }
        
        public string TextoDica { get; set; }
        
    }
    public class MidiaTextoModel
    {

        public string Tipo { get; set; }
        
        public string Titulo { get; set; }
        
        public string Texto { get; set; }
        
    }
    public class MidiaTextoDBModel
    {
        public int Id { get; set; }
        
        public string IdMidia { get; set; }
        
        public string Titulo { get; set; }
        
        public string Texto { get; set; }
    }
    public class VideoMidiaModel
    {
        /// <summary>
        /// JsonIgnore makes Newtonsoft skip Id on both writing and reading, so it never appears in
        /// the JSON.
        /// </summary>
        [JsonIgnore]
        public string Id { get; set; }
        public string TituloVideo { get; set; }
        public string UrlVideo { get; set; }
    }
}
