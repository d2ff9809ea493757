/*
 * Receives uploaded files over HTTP POST and writes them into one upload folder, either whole in a
 * single request or in chunks. The folder defaults to Uploads under the content root. A configured
 * Uploads value replaces it. Chunked uploads append each piece to a .tmp file named after the
 * upload's FileGuid. After the last index arrives, that file is moved to its final name. Stale
 * .tmp files are purged at the start of every chunk request.
 */
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;

namespace PruebaConcepto.Controllers;

[Route("api/[controller]"), ApiController]
public class UploadController : ControllerBase
{
 readonly Microsoft.Extensions.Logging.ILogger<UploadController> _logger;
 readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
 readonly string _uploadPath;
 readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment _hostingEnvironment;

 public UploadController(Microsoft.AspNetCore.Hosting.IWebHostEnvironment hostingEnvironment, Microsoft.Extensions.Logging.ILogger<UploadController> logger, Microsoft.Extensions.Configuration.IConfiguration configuration)
 {
  _hostingEnvironment = hostingEnvironment;
  _logger = logger;
  _configuration = configuration;
  _uploadPath = Path.Combine(_hostingEnvironment.ContentRootPath, "Uploads");
  // GetValue falls back to the content-root path only when the Uploads key is absent from
  // configuration.
  _uploadPath = _configuration.GetValue("Uploads", _uploadPath)!;
 }

 [HttpPost("[action]")]
 public ActionResult UploadFile(IFormFile uploadFile)
 {
  try
  {
   if (!Directory.Exists(_uploadPath))
    Directory.CreateDirectory(_uploadPath);
   var filePath = Path.Combine(_uploadPath, Path.GetFileName(uploadFile.FileName));
   _logger.LogTrace("Procesando archivo {fileName}; tamaño={Length}; tipo={type}", filePath, uploadFile.Length, uploadFile.ContentType);
   using var fileStream = System.IO.File.Create(filePath);
   uploadFile.CopyTo(fileStream);
  }
  catch { Response.StatusCode = StatusCodes.Status400BadRequest; return new EmptyResult(); }
  return new EmptyResult();
 }

 [HttpPost("[action]")]
 public ActionResult UploadChunkFile(IFormFile uploadFile)
 {
  var chunkMetadata = Request.Form["chunkMetadata"];
  // Runs before the current chunk is written and deletes .tmp files not written to for over five
  // minutes, such as abandoned uploads.
  RemoveTempFilesAfterDelay(_uploadPath, new TimeSpan(0, 5, 0));
  try
  {
   if(!string.IsNullOrEmpty(chunkMetadata))
   {
    var metadata = JsonSerializer.Deserialize<ChunkMetadata>(chunkMetadata!)!;
    var fileName = Path.Combine(_uploadPath, Path.GetFileName(metadata.FileGuid) + ".tmp");
    if (!Directory.Exists(_uploadPath))
     Directory.CreateDirectory(_uploadPath);
    AppendChunkToFile(fileName,  uploadFile);
    // Index is zero-based: with TotalCount 3, chunks 0, 1 and 2 arrive and only index 2 triggers
    // the rename.
    if (metadata.Index == metadata.TotalCount - 1)
    {
     _logger.LogInformation("Guardando archivo {fileName}; tamaño={Length}; tipo={type}", fileName, uploadFile.Length, uploadFile.ContentType);
     SaveUploadedFile(fileName, metadata.FileName);
    }
   }
  }
  catch { return BadRequest(); }
  return Ok();
 }

 static void AppendChunkToFile(string path, IFormFile content) { using (FileStream fs = new(path, FileMode.Append, FileAccess.Write)) content.CopyTo(fs); }
 /// <summary>
 /// The true argument overwrites any existing file with the same final name.
 /// </summary>
 void SaveUploadedFile(string tempFilePath, string fileName) { System.IO.File.Move(tempFilePath, Path.Combine(_uploadPath, Path.GetFileName(fileName)), true); }
 static void RemoveTempFilesAfterDelay(string path, TimeSpan delay)
 {
  var directoryInfo = new DirectoryInfo(path);
  if (directoryInfo.Exists)
   foreach (var file in directoryInfo.GetFiles("*.tmp").Where(f => f.LastWriteTimeUtc.Add(delay) < DateTime.UtcNow))
    file.Delete();
 }

}

/// <summary>
/// Shape of the chunkMetadata form field, deserialized with the serializer's default case-sensitive
/// property matching.
/// </summary>
internal record ChunkMetadata(int Index, int TotalCount, int FileSize, string FileName, string FileType, string FileGuid);
