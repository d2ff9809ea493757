// Stand-in for DevExpress DxUpload's client side: picks files (its input, an external button, a drop zone) and posts them in chunks.
export function init(root, net, o) {
  const input = root.querySelector('input[type=file]'), files = [];
  const info = f => ({ name: f.name, size: f.size, type: f.type });
  const select = o.selectButton && document.querySelector(o.selectButton);
  if (select) select.addEventListener('click', e => { e.preventDefault(); input.click(); });
  const zone = o.dropZone && document.querySelector(o.dropZone), over = (o.dragOverClass || '').split(' ').filter(c => c);
  if (zone) {
    zone.addEventListener('dragover', e => { e.preventDefault(); zone.classList.add(...over); });
    zone.addEventListener('dragleave', () => zone.classList.remove(...over));
    zone.addEventListener('drop', e => { e.preventDefault(); zone.classList.remove(...over); add(e.dataTransfer.files); });
  }
  input.addEventListener('change', () => { add(input.files); input.value = ''; });

  async function add(list) {
    const ok = [...list].filter(f => (!o.maxFileSize || f.size <= o.maxFileSize)
      && (!o.extensions || !o.extensions.length || o.extensions.some(x => f.name.toLowerCase().endsWith(x.toLowerCase()))));
    if (!ok.length) return;
    if (!o.multiple) { files.length = 0; ok.length = 1; }
    files.push(...ok);
    await net.invokeMethodAsync('Selected', files.map(info));
    for (const f of ok) if (await send(f)) await net.invokeMethodAsync('Uploaded', info(f));
  }

  async function send(f) {
    const size = o.chunkSize > 0 ? o.chunkSize : Math.max(f.size, 1), total = Math.max(1, Math.ceil(f.size / size));
    const guid = Date.now().toString(36) + Math.random().toString(36).slice(2);
    for (let i = 0; i < total; i++) {
      const body = new FormData();
      body.append(o.name, f.slice(i * size, (i + 1) * size), f.name);
      body.append('chunkMetadata', JSON.stringify({ Index: i, TotalCount: total, FileSize: f.size, FileName: f.name, FileType: f.type, FileGuid: guid }));
      if (!(await fetch(o.url, { method: 'POST', body })).ok) return false;
    }
    return true;
  }
}
