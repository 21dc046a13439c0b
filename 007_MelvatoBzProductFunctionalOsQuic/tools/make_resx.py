#!/usr/bin/env python3
"""Writes the plain .resx of the forms and controls of 001, 003 and 007 (and 001/007 Properties/Resources.resx)
from what their designer code looks up: a plain English Text for each control of a text-showing type that
ApplyResources names, the strings GetString reads, blank placeholders of the right kind for GetObject
(16x16 transparent bitmaps and icons, ImageListStreamers of blank images, built by 029's tools/make_resx.py).
Layout values are not written; the designer code's own values stay.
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

    with open(out, 'w', encoding='utf-8') as f:
        f.write(HEAD)
        for k, v in rows:
            f.write('  <data name="%s" xml:space="preserve">\n    <value>%s</value>\n  </data>\n' % (html.escape(k), html.escape(v)))
        for k in strs:
            v = STRVALUES.get(k, k)
            f.write('  <data name="%s" xml:space="preserve">\n    <value>%s</value>\n  </data>\n' % (html.escape(k), html.escape(v)))
        img = [o for o in objs if o.endswith('.Image') or o.endswith('Image')]
        ico = [o for o in objs if o.endswith('.Icon')]
        if img or ico:
            f.write('  <assembly alias="System.Drawing" name="System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" />\n')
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
    '007_MelvatoBzProductFunctionalOsQuic': ['FormBzClient', 'FormBzConsole', 'FormPeakShiftSetting', 'UControlExtConfig',
                                             'UControlExtConfigDetail', 'UControlExtME', 'UControlExtMEPartition', 'UControlExtSingle',
                                             'UControlSubExtra', 'UControlSubMBList', 'UControlSubNextSetting', 'UControlSubPassword',
                                             'UControlSubUnInstall', 'UControlSubLogonpanel'],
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
