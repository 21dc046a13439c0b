#!/usr/bin/env python3
"""Writes the plain .resx of the forms and controls of 001, 003 and 007 (and 001/007 Properties/Resources.resx)
from what their designer code looks up: a plain English Text for each control of a text-showing type that
ApplyResources names, the strings GetString reads, blank placeholders of the right kind for GetObject
(16x16 transparent bitmaps and icons, ImageListStreamers of blank images, built by 029's tools/make_resx.py).
A plain layout (Location, Size, ClientSize) for the controls ApplyResources places; what the code sets stays.
Run from the repository root: python3 007_MelvatoBzProductFunctionalOsQuic/tools/make_resx.py"""
import os, re, sys, html, base64, importlib.util
_sp = importlib.util.spec_from_file_location('mk029', '029_MelvatoGui/tools/make_resx.py')
mk029 = importlib.util.module_from_spec(_sp); _sp.loader.exec_module(mk029)
BMP64 = base64.b64encode(mk029.png()).decode()
ICO64 = base64.b64encode(mk029.ico()).decode()

HEAD = '''<?xml version="1.0" encoding="utf-8"?>
<root>
  <resheader name="resmimetype">
    <value>text/microsoft-resx</value>
  </resheader>
  <resheader name="version">
    <value>2.0</value>
  </resheader>
  <resheader name="reader">
    <value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>
  </resheader>
  <resheader name="writer">
    <value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>
  </resheader>
'''

ALIAS = '  <assembly alias="System.Drawing" name="System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" />\n'
# Plain layout of the controls the designer code places through ApplyResources: in each container they stand top to
# bottom in the order the designer adds them, with a default size per control type; a container holds its children;
# the form gets its ClientSize (a user control its Size). What the code sets itself is not written.
DEFAULT = [('RadioButton', 200, 20), ('CheckBox', 200, 20), ('Button', 96, 26), ('LinkLabel', 200, 16), ('Label', 200, 16),
           ('TextBox', 200, 20), ('ComboBox', 200, 20), ('ListView', 300, 120), ('ListBox', 200, 120), ('TreeView', 300, 120)]
# Pages that the code shows one at a time share one place, to the right of the other controls.
SHARED = {'FormBzClient': 'uControlSub'}
SIZES = {}

def own_size(srcdir, cls):
    if cls not in SIZES:
        fs = [os.path.join(srcdir, cls + x) for x in ('.cs', '.Designer.cs')]
        code = ''.join(open(f, encoding='utf-8-sig', errors='replace').read() for f in fs if os.path.exists(f))
        m = re.search(r'\bthis\.(?:Client)?Size\s*=\s*new\s+[\w\.]*Size\(\s*(\d+)\s*,\s*(\d+)', code)
        SIZES[cls] = (int(m.group(1)), int(m.group(2))) if m else None
    return SIZES[cls]

def layout(src, cls, names, types, srcdir):
    kids = {}
    for m in re.finditer(r'\b(?:this\.)?([\w\.]*?)\.?Controls\.Add\(\s*(?:\([\w\.]+\)\s*)?(?:this\.)?(\w+)', src):
        kids.setdefault(m.group(1) or '$this', []).append(m.group(2))
    code = {}
    for m in re.finditer(r'\bthis\.(?:(\w+)\.)?(Location|Size|ClientSize|MinimumSize)\s*=\s*new\s+[\w\.]*(?:Point|Size)\(\s*(\d+)\s*,\s*(\d+)', src):
        code[(m.group(1) or '$this', m.group(2).replace('Client', ''))] = (int(m.group(3)), int(m.group(4)))
    rows, shared = [], SHARED.get(cls)
    def size(c):
        t = types.get(c, '')
        if (c, 'Size') in code: return code[(c, 'Size')]
        if c in kids: return place(c, t)
        w, h = next(((w, h) for k, w, h in DEFAULT if t.endswith(k)), None) or own_size(srcdir, t.split('.')[-1]) or (200, 40)
        mw, mh = code.get((c, 'MinimumSize'), (0, 0))
        return max(w, mw), max(h, mh)
    def place(parent, t):
        x, y, w, sw, sh = 8, 20 if t.endswith('GroupBox') else 8, 0, 0, 0
        todo = [c for c in kids[parent] if c in names and (c, 'Location') not in code]
        if t.endswith('TabControl'):
            ws = [size(c) for c in todo]
            return max(a for a, b in ws) + 8, max(b for a, b in ws) + 30
        for c in [c for c in todo if not (shared and c.startswith(shared))]:
            cw, ch = size(c)
            rows.append((c, (x, y), (cw, ch)))
            y, w = y + ch + 6, max(w, cw)
        for c in [c for c in todo if shared and c.startswith(shared)]:
            cw, ch = size(c)
            rows.append((c, (x + w + 8, 8), (cw, ch)))
            sw, sh = max(sw, cw + 8), max(sh, ch + 16)
        return x + w + sw + 8, max(y + 2, sh)
    if '$this' not in kids:
        return []
    w, h = place('$this', '')
    out = []
    for c, loc, sz in sorted(rows, key=lambda r: names.index(r[0])):
        out += [(c + '.Location', 'Point', loc)] if (c, 'Location') not in code else []
        out += [(c + '.Size', 'Size', sz)] if (c, 'Size') not in code else []
    if ('$this', 'Size') not in code and '$this' in names:
        out.append(('$this.ClientSize' if 'Form' in cls else '$this.Size', 'Size', (w, h)))
    SIZES[cls] = code.get(('$this', 'Size'), (w, h))
    return out

def make(files, out, cls):
    src = ''.join(open(f, encoding='utf-8-sig', errors='replace').read() for f in files)
    names = []
    for m in re.finditer(r'ApplyResources\(\s*(?:this\.)?([\w\.]+)\s*,\s*"([^"]+)"', src):
        if m.group(2) not in names: names.append(m.group(2))
    types = {}
    for m in re.finditer(r'(?:private|protected|public|internal)?\s*([\w\.]+)\s+(\w+)\s*;', src):
        types.setdefault(m.group(2), m.group(1))
    for m in re.finditer(r'this\.(\w+)\s*=\s*new\s+([\w\.]+)\s*\(', src):
        types[m.group(1)] = m.group(2)
    TEXTY = ('Label', 'Button', 'CheckBox', 'RadioButton', 'GroupBox', 'TabPage', 'LinkLabel', 'ToolStripMenuItem', 'ColumnHeader')
    def human(n):
        if n == '$this':
            n = cls
        n = re.sub(r'^(ng|uc)(?=[A-Z])', '', n)
        n = re.sub(r'^(btn|btm|button|label|lbl|chk|check|rb|radio|grp|group|tab|link|lnk|col|column|menu|tsmi)(?=[A-Z0-9])', '', n, flags=re.I)
        n = re.sub(r'(Form|Dialog)$', '', n) if n != cls else re.sub(r'(Form|Dialog)$', '', n)
        words = re.findall(r'[A-Z]+(?![a-z])|[A-Z]?[a-z]+|\d+', n) or [n]
        s = ' '.join(words)
        return s[:1].upper() + s[1:].lower() if s else n
    strs = []
    for m in re.finditer(r'GetString\(\s*"([^"]+)"', src):
        if m.group(1) not in strs: strs.append(m.group(1))
    objs = []
    for m in re.finditer(r'GetObject\(\s*"([^"]+)"', src):
        if m.group(1) not in objs: objs.append(m.group(1))
    STRVALUES = {
      'comboLogon.Items': 'Console', 'comboLogon.Items1': 'Remote desktop',
      'comboPrefetch.Items': 'Default', 'comboPrefetch.Items1': 'Disable', 'comboPrefetch.Items2': 'Application', 'comboPrefetch.Items3': 'Boot', 'comboPrefetch.Items4': 'Both',
      'comboTaskIcon.Items': 'Hidden', 'comboTaskIcon.Items1': 'Visible',
    }
    rows = []
    for n in names:
        t = types.get(n.split('.')[-1], '')
        if n == '$this' or any(t.endswith(x) for x in TEXTY) or t.endswith('Header'):
            key = n + ('.Text' if not t.endswith('ColumnHeader') else '.Text')
            rows.append((key, human(n)))

    lay = layout(src, cls, names, types, os.path.dirname(out))
    with open(out, 'w', encoding='utf-8') as f:
        f.write(HEAD)
        for k, v in rows:
            f.write('  <data name="%s" xml:space="preserve">\n    <value>%s</value>\n  </data>\n' % (html.escape(k), html.escape(v)))
        if lay:
            f.write(ALIAS)
        for k, t, (x, y) in lay:
            f.write('  <data name="%s" type="System.Drawing.%s, System.Drawing">\n    <value>%d, %d</value>\n  </data>\n' % (html.escape(k), t, x, y))
        for k in strs:
            v = STRVALUES.get(k, k)
            f.write('  <data name="%s" xml:space="preserve">\n    <value>%s</value>\n  </data>\n' % (html.escape(k), html.escape(v)))
        img = [o for o in objs if o.endswith('.Image') or o.endswith('Image')]
        ico = [o for o in objs if o.endswith('.Icon')]
        if (img or ico) and not lay:
            f.write(ALIAS)
        for o in img:
            f.write('  <data name="%s" type="System.Drawing.Bitmap, System.Drawing" mimetype="application/x-microsoft.net.object.bytearray.base64">\n    <value>%s</value>\n  </data>\n' % (html.escape(o), BMP64))
        for o in ico:
            f.write('  <data name="%s" type="System.Drawing.Icon, System.Drawing" mimetype="application/x-microsoft.net.object.bytearray.base64">\n    <value>%s</value>\n  </data>\n' % (html.escape(o), ICO64))
        for o in [o for o in objs if o.endswith('.ImageStream')]:
            il = o[:-len('.ImageStream')]
            idx = [int(x) for x in re.findall(r'%s\.Images\.SetKeyName\(\s*(\d+)' % re.escape(il), src)]
            n = max(idx) + 1 if idx else 1
            f.write('  <data name="%s" mimetype="application/x-microsoft.net.object.binary.base64">\n    <value>%s</value>\n  </data>\n' % (html.escape(o), base64.b64encode(mk029.bf_image_list(n)).decode()))
        f.write('</root>\n')
    print(out, len(rows), 'of', len(names), 'objs', objs)


PARTS = {
    '003_MelvatoBzProductProcessAgentAgen': ['BzAgSetAssetNoForm', 'BzAgSetAssetNoCloningForm', 'EmployeeSearchForm', 'GroupSearchForm'],
    '001_MelvatoBzProductFunctionalAgentC': ['AcDirectMonitorForm', 'AcViaServerMonitorForm', 'LogonRequestForm', 'RunCommandForm',
                                             'RunScriptForm', 'SelectTargetAgentForm', 'ShutdownRequestForm'],
    '007_MelvatoBzProductFunctionalOsQuic': ['FormPeakShiftSetting', 'UControlExtConfig',
                                             'UControlExtConfigDetail', 'UControlExtME', 'UControlExtMEPartition', 'UControlExtSingle',
                                             'UControlSubExtra', 'UControlSubMBList', 'UControlSubNextSetting', 'UControlSubPassword',
                                             'UControlSubUnInstall', 'UControlSubLogonpanel', 'FormBzClient', 'FormBzConsole'],
}
SPECIAL = {'UControlSubLogonpanel': ['UControlSubLogonpanel.cs', 'UControlSublogonpanel_Designer.cs']}
BITMAPS = {'001_MelvatoBzProductFunctionalAgentC': ['Cancel'], '007_MelvatoBzProductFunctionalOsQuic': ['cancel_16', 'confirm_16', 'information_16']}

if __name__ == '__main__':
    for part, classes in PARTS.items():
        src = os.path.join(part, 'src')
        for c in classes:
            names = SPECIAL.get(c, [c + '.cs', c + '.Designer.cs'])
            make([os.path.join(src, n) for n in names if os.path.exists(os.path.join(src, n))], os.path.join(src, c + '.resx'), c)
    for part, names in BITMAPS.items():
        with open(os.path.join(part, 'src', 'Properties', 'Resources.resx'), 'w', encoding='utf-8') as f:
            f.write(HEAD + '  <assembly alias="System.Drawing" name="System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" />\n')
            for n in names:
                f.write('  <data name="%s" type="System.Drawing.Bitmap, System.Drawing" mimetype="application/x-microsoft.net.object.bytearray.base64">\n    <value>%s</value>\n  </data>\n' % (n, BMP64))
            f.write('</root>\n')
